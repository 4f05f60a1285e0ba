/*
 * Spawns a bomb pickup at a random spawn point when the wave count read from ZombieSpawner reaches
 * nextBomb. It only checks after the GameManager on the same object has finished its countdown.
 * PlayerController sets and clears haveBomb and hides the spawn message when the pickup is
 * touched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombSpawner : MonoBehaviour
{
    public GameObject[] bombSpawners;
    public GameObject bombPickUp;
    public GameObject bombImage;
    public GameObject bombSpawnMessage;

    public AudioClip bombSpawn;

    public bool haveBomb;
    
    private ZombieSpawner zombieSpawner;
    private GameManager gameManager;
    private AudioSource source;
    
    /// <summary>
    /// The wave at which the next pickup may appear. It starts at 10 and moves 7 waves ahead at
    /// each milestone.
    /// </summary>
    public int nextBomb;

    void Start()
    {
        zombieSpawner = GetComponent<ZombieSpawner>();
        gameManager = GetComponent<GameManager>();
        source = GetComponent<AudioSource>();
        haveBomb = false;
        nextBomb = 10;
        bombImage.SetActive(false);
        bombSpawnMessage.SetActive(false);
    }
    
    void Update()
    {
        if (gameManager.countdownDone == true)
        {
            // nextBomb moves ahead before the coroutine starts, so later frames of the same wave
            // no longer match and only one spawn starts. For example, a spawn at wave 10 sets the
            // target to 17.
            if (zombieSpawner.zombieWave == nextBomb && haveBomb == false)
            {
                nextBomb = nextBomb + 7;
                StartCoroutine(BombSpawn());
            }
            else if (zombieSpawner.zombieWave == nextBomb && haveBomb == true)
            {
                // Holding a bomb when the target wave arrives skips this spawn. At wave 10 the
                // next try becomes wave 17.
                nextBomb = zombieSpawner.zombieWave + 7;
            }
    
            // If the wave count jumps past the target, the target resets to 7 after the current
            // wave. Wave 12 against a target of 10 gives 17.
            if (zombieSpawner.zombieWave > nextBomb)
            {
                nextBomb = zombieSpawner.zombieWave + 7;
            }
        }
    }

    IEnumerator BombSpawn()
    {
        // The pickup appears 3 seconds of scaled time after the wave is reached. Random.Range with
        // int bounds excludes the upper one, so any spawn point can be picked, but the array must
        // hold at least one.
        yield return new WaitForSeconds(3f);
        GameObject bombSpawner = bombSpawners[Random.Range(0, bombSpawners.Length)];
        Instantiate(bombPickUp, bombSpawner.transform.position, Quaternion.identity);
        bombSpawnMessage.SetActive(true);
        source.clip = bombSpawn;
        source.Play();
    }
}
