/*
 * Moves one survival zombie toward the object named "Soldier" and counts bullet and bomb hits down
 * from a health total that grows with the current wave. Once the count drops below zero, the
 * zombie destroys itself and adds to zombieDead on the SurvivalZombieSpawner under "Managers".
 * That spawner uses the count to decide when a wave is cleared. A UI dot is recoloured after each
 * hit to show the health left.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivalZombieController : MonoBehaviour
{
    public Image lifeDot;
    public AudioClip shotHit;
    public float speed;
    public float smooth;
    public float hits;

    Animator anim;
    public GameObject player;
    GameObject managers;
    SurvivalZombieSpawner zombieSpawner;
    AudioSource source;
    float hitCount;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Soldier");
        managers = GameObject.Find("Managers");
        anim = GetComponent<Animator>();
        zombieSpawner = managers.GetComponent<SurvivalZombieSpawner>();
        source = GetComponent<AudioSource>();

        // One extra hit is added per 25 waves, up to five from wave 125 on; an inspector hits of 2
        // at wave 60 becomes 4.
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

        // Death comes only below zero, so a zombie takes hits + 1 bullets: with hits 3 the count
        // goes 3, 2, 1, 0, -1.
        hitCount = hits;
    }

    // Update is called once per frame
    void Update()
    {
        Transform target = player.transform;

        // Zeroing x and y keeps only a turn about the z axis, and Slerp eases toward it at a rate
        // set by smooth.
        Quaternion rotation = Quaternion.LookRotation(transform.position - target.position, Vector3.forward);
        rotation.x = 0f;
        rotation.y = 0f;
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * smooth);

        transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        anim.SetFloat("Speed", speed);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // A zombie already below zero waits for its Destroy; a second hit in the same frame is not
        // counted again.
        if (other.gameObject.name == "Bomb(Clone)" && hitCount >= 0)
        {
            // This always leaves -1, so one bomb kills whatever health remains.
            hitCount -= hitCount + 1;

            HandleHealthColor();

            if (hitCount < 0)
            {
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
        // Above half health, red rises from 0 to 255 while green stays full; from half down, green
        // falls to 0 while red stays full. With hits 4, hitCount 3 gives red 127 and hitCount 1
        // gives green 127.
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
