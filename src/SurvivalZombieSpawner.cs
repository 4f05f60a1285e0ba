/*
 * Runs the survival wave loop once SurvivalGameManager reports countdownDone. Each frame it checks
 * that no wave is spawning and no spawned zombie is alive, then starts the next wave's coroutine.
 * Each coroutine raises zombieWave and spawns that many zombies, one per second, at randomly
 * chosen spawn-point objects. Remaining zombies are zombieCount minus zombieDead, and each zombie
 * raises zombieDead as it dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalZombieSpawner : MonoBehaviour
{
    public GameObject[] zombies;
    public GameObject[] zombieSpawners;
    public int zombieWave;
    public Text zombieWaveText, zombieRemainText;

    /// <summary>
    /// This is public so dying zombies can increment it, but hidden from the Inspector; Start
    /// resets it to 0.
    /// </summary>
    [HideInInspector]
    public int zombieDead;

    SurvivalGameManager gameManager;
    int zombieCount, zombieRemain;
    bool spawningZombies;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GetComponent<SurvivalGameManager>();
        spawningZombies = false;
        zombieCount = 0;
        zombieDead = 0;
        zombieRemain = zombieCount;
        zombieWaveText.text = "Wave " + zombieWave.ToString();
        zombieRemainText.text = "Remain " + zombieRemain;
    }

    // Update is called once per frame
    void Update()
    {
        // This is recomputed every frame, and a new wave may start only when it is 0 and no
        // coroutine is spawning.
        zombieRemain = zombieCount - zombieDead;
        zombieRemainText.text = "Remain " + zombieRemain;

        if (gameManager.countdownDone)
        {
            // From wave 0 this starts ZombieWaves0, which sets spawningZombies before its first
            // yield, so the following check starts no ZombieWaves1 in the same frame.
            if (!spawningZombies && zombieRemain == 0 && zombieWave == 0)
            {
                StartCoroutine(ZombieWaves0());
            }
            // The wave number picks the zombie mix. At waves 1 to 5 the next wave (2 to 6) uses
            // only zombies[0], at 6 to 10 (next waves 7 to 11) it draws from the first two
            // prefabs, and above 10 it draws from all of them.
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
        // The flag is set before any yield, so the checks in Update, including the one right after
        // this coroutine starts, see a wave in progress. Unlike later waves, this one has no
        // opening pause.
        spawningZombies = true;

        zombieWave += 1;

        // Wave n spawns n zombies one second apart, so wave 1 is a single zombie.
        for (int x = 0; x < zombieWave; x++)
        {
            GameObject zombie = zombies[0];

            GameObject zombieSpawner = zombieSpawners[Random.Range(0, zombieSpawners.Length)];

            Instantiate(zombie, zombieSpawner.transform.position, Quaternion.identity);

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        // The flag is cleared only after the last spawn, so Update then waits until zombieRemain
        // is 0 again.
        spawningZombies = false;
    }

    IEnumerator ZombieWaves1()
    {
        spawningZombies = true;

        zombieWave += 1;

        // A two-second break separates the cleared wave from the first new spawn.
        yield return new WaitForSeconds(2f);

        for (int x = 0; x < zombieWave; x++)
        {
            GameObject zombie = zombies[0];

            GameObject zombieSpawner = zombieSpawners[Random.Range(0, zombieSpawners.Length)];

            Instantiate(zombie, zombieSpawner.transform.position, Quaternion.identity);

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
            // Integer Random.Range excludes its upper bound, so this picks index 0 or 1 only.
            GameObject zombie = zombies[Random.Range(0, 2)];

            GameObject zombieSpawner = zombieSpawners[Random.Range(0, zombieSpawners.Length)];

            Instantiate(zombie, zombieSpawner.transform.position, Quaternion.identity);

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
            // Any prefab in zombies can be picked, again with the upper bound excluded.
            GameObject zombie = zombies[Random.Range(0, zombies.Length)];

            GameObject zombieSpawner = zombieSpawners[Random.Range(0, zombieSpawners.Length)];

            Instantiate(zombie, zombieSpawner.transform.position, Quaternion.identity);

            zombieCount += 1;

            zombieWaveText.text = "Wave " + zombieWave.ToString();

            yield return new WaitForSeconds(1);
        }

        spawningZombies = false;
    }
}
