/*
 * Runs the wave loop for zombies that walk down the screen, once GameManager reports
 * countdownDone. It starts the next wave's coroutine only when no wave is spawning and every
 * spawned zombie has died. Each coroutine increments zombieWave and spawns that many zombies, one
 * per second, along the horizontal line y = spawnValues.y. Dead zombies report back through
 * zombieDead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZombieSpawner : MonoBehaviour
{
    public GameObject[] zombies;
    /// <summary>
    /// x is the half-width of the spawn line and y its height; every zombie appears at a random x
    /// within [-x, x].
    /// </summary>
    public Vector2 spawnValues;
    public int zombieWave;
    public Text zombieWaveText, zombieCountText;

    /// <summary>
    /// Each ZombieController increments this as it dies, and the remaining count depends on it.
    /// </summary>
    [HideInInspector]
    public int zombieDead;

    GameManager gameManager;
    int zombieCount, zombieRemain;
    bool spawningZombies;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GetComponent<GameManager>();
        spawningZombies = false;
        zombieCount = 0;
        zombieDead = 0;
        zombieRemain = zombieCount;
        zombieWaveText.text = "Wave " + zombieWave.ToString();
        zombieCountText.text = "Remain " + zombieRemain;
    }

    // Update is called once per frame
    void Update()
    {
        // Remaining is spawned minus dead; a new wave starts only when this is 0 and the current
        // coroutine has finished.
        zombieRemain = zombieCount - zombieDead;
        zombieCountText.text = "Remain " + zombieRemain;

        if (gameManager.countdownDone)
        {
            // At wave 0 this starts ZombieWaves0, which sets spawningZombies before its first
            // yield, so the check below starts no second wave in the same frame.
            if (!spawningZombies && zombieRemain == 0 && zombieWave == 0)
            {
                StartCoroutine(ZombieWaves0());
            }
            // After wave 0 has started, this chain picks by the current wave: 1 to 5 start
            // ZombieWaves1, 6 to 10 ZombieWaves2, and higher waves ZombieWaves3. For example, at
            // wave 10 ZombieWaves2 runs wave 11, after which ZombieWaves3 takes over.
            if (!spawningZombies && zombieRemain == 0 && zombieWave <= 5)
            {
                StartCoroutine(ZombieWaves1());
            }
            else if (!spawningZombies && zombieRemain == 0 && zombieWave <= 10)
            {
                StartCoroutine(ZombieWaves2());
            }
            else if (!spawningZombies && zombieRemain == 0 && zombieWave > 10)
            {
                StartCoroutine(ZombieWaves3());
            }
        }

    }

    IEnumerator ZombieWaves0()
    {
        // The flag is set before the first yield, so Update starts nothing else, in this frame or
        // later, until the loop ends.
        spawningZombies = true;

        zombieWave += 1;

        for (int x = 0; x < zombieWave; x++)
        {
            GameObject zombie = zombies[0];

            Vector2 zombieSpawn = new Vector2(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y);

            // The zombie is rotated 180° about z, but its movement comes from ZombieController's
            // downward velocity, not from this facing.
            Instantiate(zombie, zombieSpawn, Quaternion.Euler(0, 0, 180));

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        spawningZombies = false;
    }

    IEnumerator ZombieWaves1()
    {
        spawningZombies = true;

        zombieWave += 1;

        // A two-second pause comes before the first zombie of every wave after the first.
        yield return new WaitForSeconds(2f);

        for (int x = 0; x < zombieWave; x++)
        {
            GameObject zombie = zombies[0];

            Vector2 zombieSpawn = new Vector2(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y);

            Instantiate(zombie, zombieSpawn, Quaternion.Euler(0, 0, 180));

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        spawningZombies = false;
    }

    IEnumerator ZombieWaves2()
    {
        spawningZombies = true;

        zombieWave += 1;

        yield return new WaitForSeconds(2f);

        for (int x = 0; x < zombieWave; x++)
        {
            // Random.Range with ints never returns 2, so only the first two prefabs appear.
            GameObject zombie = zombies[Random.Range(0, 2)];

            Vector2 zombieSpawn = new Vector2(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y);

            Instantiate(zombie, zombieSpawn, Quaternion.Euler(0, 0, 180));

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        spawningZombies = false;
    }

    IEnumerator ZombieWaves3()
    {
        spawningZombies = true;

        zombieWave += 1;

        yield return new WaitForSeconds(2f);

        for (int x = 0; x < zombieWave; x++)
        {
            GameObject zombie = zombies[Random.Range(0, zombies.Length)];

            Vector2 zombieSpawn = new Vector2(Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y);

            Instantiate(zombie, zombieSpawn, Quaternion.Euler(0, 0, 180));

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        // The flag is cleared after the last spawn, so the next wave waits for all of this wave's
        // zombies to be killed.
        spawningZombies = false;
    }
}
