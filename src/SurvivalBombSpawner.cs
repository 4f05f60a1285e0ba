/*
 * Spawns bomb and heart pickups at random spawn points 3 seconds after wave milestones read from
 * SurvivalZombieSpawner. Bombs start at wave 10 and repeat 7 waves apart, and hearts start at wave
 * 10 and repeat 5 apart. SurvivalPlayerController clears haveBomb when a bomb is laid and
 * heartSpawn when a heart is collected. While either is still set, that pickup's milestone passes
 * without a spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SurvivalBombSpawner : MonoBehaviour
{
    public GameObject[] bombSpawners;
    public GameObject[] heartSpawners;
    public GameObject bombPickUp;
    public GameObject heartPickUp;
    public GameObject bombImage;
    public GameObject heartSpawnMessage;
    public GameObject bombSpawnMessage;

    public AudioClip pickUpSpawn;

    [HideInInspector]
    public bool haveBomb;
    [HideInInspector]
    public bool heartSpawn;

    private SurvivalZombieSpawner zombieSpawner;
    private AudioSource source;

    private int nextBomb;
    private int nextHeart;

    void Start()
    {
        zombieSpawner = GetComponent<SurvivalZombieSpawner>();
        source = GetComponent<AudioSource>();
        haveBomb = false;
        nextBomb = 10;
        bombImage.SetActive(false);
        bombSpawnMessage.SetActive(false);
        heartSpawn = false;
        nextHeart = 10;
        heartSpawnMessage.SetActive(false);
    }
    
    void Update()
    {
        // BombSpawn advances nextBomb before its first yield, and StartCoroutine runs up to that
        // yield at once. The same frame's target therefore moves and only one spawn starts.
        if (zombieSpawner.zombieWave == nextBomb && haveBomb == false)
        {
            StartCoroutine(BombSpawn());
        }
        else if (zombieSpawner.zombieWave == nextBomb && haveBomb == true)
        {
            nextBomb = zombieSpawner.zombieWave + 7;
        }
    
        else if (zombieSpawner.zombieWave > nextBomb)
        {
            nextBomb = zombieSpawner.zombieWave + 7;
        }

        if (zombieSpawner.zombieWave == nextHeart && heartSpawn == false)
        {
            // heartSpawn is set before the heart exists, which blocks another heart until the
            // player collects this one.
            heartSpawn = true;
            StartCoroutine(HeartSpawn());
        }
        else if (zombieSpawner.zombieWave == nextHeart && heartSpawn == true)
        {
            // An uncollected heart at the next milestone postpones the spawn. At wave 15 the
            // target becomes 20.
            nextHeart = zombieSpawner.zombieWave + 5;
        }
        else if (zombieSpawner.zombieWave > nextHeart)
        {
            nextHeart = zombieSpawner.zombieWave + 5;
        }
    }

    IEnumerator BombSpawn()
    {
        nextBomb = nextBomb + 7;
        yield return new WaitForSeconds(3f);
        bombSpawnMessage.SetActive(true);
        // Random.Range with int bounds never returns the length, so any spawn point can be picked,
        // but the array must not be empty.
        GameObject bombSpawner = bombSpawners[Random.Range(0, bombSpawners.Length)];
        Instantiate(bombPickUp, bombSpawner.transform.position, Quaternion.identity);
        source.clip = pickUpSpawn;
        source.Play();
    }

    IEnumerator HeartSpawn()
    {
        nextHeart = nextHeart + 5;
        yield return new WaitForSeconds(3f);
        heartSpawnMessage.SetActive(true);
        GameObject heartSpawner = heartSpawners[Random.Range(0, heartSpawners.Length)];
        Instantiate(heartPickUp, heartSpawner.transform.position, Quaternion.identity);
        source.clip = pickUpSpawn;
        source.Play();
    }
}
