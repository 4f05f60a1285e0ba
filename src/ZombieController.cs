/*
 * Drives one zombie that walks straight down the screen and dies after enough bullet or bomb hits.
 * Its health is raised by the current wave of the ZombieSpawner found on "Managers". On death it
 * destroys itself and increments that spawner's zombieDead, which lets the spawner count the wave
 * as cleared. After each hit, a UI dot shows the remaining health by colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZombieController : MonoBehaviour
{
    public Image lifeDot;
    public AudioClip shotHit;

    public float speed;
    public float hits;

    Rigidbody2D rb;
    Animator anim;
    GameObject managers;
    ZombieSpawner zombieSpawner;
    AudioSource source;
    float hitCount;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        managers = GameObject.Find("Managers");
        anim = GetComponent<Animator>();
        zombieSpawner = managers.GetComponent<ZombieSpawner>();
        source = GetComponent<AudioSource>();

        // Bonus hits start at wave 25 and grow by one every 25 waves, up to five. For example,
        // hits 1 at wave 110 becomes 5, and the zombie then needs 6 bullets because it dies only
        // below zero.
        if (zombieSpawner.zombieWave >= 25 && zombieSpawner.zombieWave < 50)
        {
            hits += 1;
        }
        else if (zombieSpawner.zombieWave >= 50 && zombieSpawner.zombieWave < 75)
        {
            hits += 2;
        }
        else if (zombieSpawner.zombieWave >= 75 && zombieSpawner.zombieWave < 100)
        {
            hits += 3;
        }
        else if (zombieSpawner.zombieWave >= 100 && zombieSpawner.zombieWave < 125)
        {
            hits += 4;
        }
        else if (zombieSpawner.zombieWave >= 125)
        {
            hits += 5;
        }

        hitCount = hits;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        // Velocity is overwritten every physics step, so movement stays straight down in world
        // space whatever the rotation or earlier collisions.
        rb.velocity = new Vector2(0, -speed);

        anim.SetFloat("Speed", speed);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // A zombie already below zero waits for its Destroy; a second hit in the same frame is not
        // counted again.
        if (other.gameObject.name == "Bomb(Clone)" && hitCount >= 0)
        {
            // A bomb subtracts all remaining health plus one, landing on -1.
            hitCount -= hitCount + 1;

            HandleHealthColor();

            if (hitCount < 0)
            {
                // Destroy removes the object at the end of the frame, so the zombieDead increment
                // below still runs.
                Destroy(this.gameObject);
                zombieSpawner.zombieDead += 1;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.name == "Bullet(Clone)" && hitCount >= 0)
        {
            hitCount -= 1;

            HandleHealthColor();
            source.clip = shotHit;
            source.Play();

            if (hitCount < 0)
            {
                Destroy(this.gameObject);
                zombieSpawner.zombieDead += 1;
            }
        }
    }

    void HandleHealthColor() //HEALTH COLOR
    {
        // The colour runs from green at full health through yellow at half to red at zero: red
        // climbs in the upper half and green falls in the lower half.
        if (this.hitCount > this.hits / 2)
        {
            lifeDot.color = new Color32((byte)MapValues(this.hitCount, this.hits / 2, this.hits, 255, 0), 255, 0, 255);
        }
        else
        {
            lifeDot.color = new Color32(255, (byte)MapValues(this.hitCount, 0, this.hits / 2, 0, 255), 0, 255);
        }
    }

    float MapValues(float x, float inMin, float inMax, float outMin, float outMax)
    {
        return (x - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
