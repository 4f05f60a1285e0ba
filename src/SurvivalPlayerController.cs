/*
 * Moves the survival player from a virtual joystick inside limits, turns it toward the stick, and
 * handles firing, bombs and hearts. Bomb and heart state lives in the SurvivalBombSpawner on the
 * managers object. Touching a pickup sets or clears its flags, and hearts raise the
 * SurvivalPlayerHealthBar on the same object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class SurvivalPlayerLimits
{
    public float xMin, xMax, yMin, yMax, zMin;
}

public class SurvivalPlayerController : MonoBehaviour {

    public GameObject managers;
    public GameObject joystickBG;
    public SurvivalPlayerLimits limits;
    public GameObject bullet;
    public Transform shotSpawn;
    public AudioClip shotSound;
    public AudioClip pickUp;
    public GameObject bomb;
    public float speed;
    public float smooth;

    private Rigidbody2D rb;
    private VirtualJoystick virtualJoystick;
    private SurvivalBombSpawner bombSpawner;
    private SurvivalPlayerHealthBar playerHealth;
    private Vector2 movement;
    private Vector2 rotation;
    private Animator animator;
    private AudioSource source; 
    /// <summary>
    /// Health added by a heart when the player is at or below half health.
    /// </summary>
    private int healthRecover;

    // Use this for initialization
    void Start () 
    {
        rb = GetComponent<Rigidbody2D>();
        virtualJoystick = joystickBG.GetComponent<VirtualJoystick>();
        bombSpawner = managers.GetComponent<SurvivalBombSpawner>();
        playerHealth = GetComponent<SurvivalPlayerHealthBar>();
        animator = GetComponent<Animator>();
        source = GetComponent<AudioSource>();
        healthRecover = 50;
        // Stops contacts from spinning the body, so only Move sets the facing.
        rb.freezeRotation = true;
    }

    void Update()
    {
    } 

    void FixedUpdate()
    {   
        float moveHorizontal = virtualJoystick.Horizontal();
        float moveVertical = virtualJoystick.Vertical();
        Move(moveHorizontal, moveVertical);
        Animating(moveHorizontal, moveVertical);
    }

    void Move(float horizontal, float vertical)
    {
        movement = new Vector2(horizontal, vertical);

        // The clamp runs before the force is added, so one step's push can carry the player past a
        // limit until the next step. z is pinned to zMin.
        transform.position = new Vector3 (

			Mathf.Clamp(transform.position.x, limits.xMin, limits.xMax),
			Mathf.Clamp(transform.position.y, limits.yMin, limits.yMax),
            limits.zMin
		);

        rb.AddForce(movement * speed);

        if (horizontal != 0 || vertical != 0)
        {
            // Atan2 measures from +x, and the -90 aims the local up axis at the stick. Stick up
            // gives 0 degrees, and stick left (-1,0) gives 90.
            float angle = Mathf.Atan2(vertical, horizontal) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
            // Turns a fraction deltaTime*smooth of the remaining angle each step, for example 20
            // percent with a 0.02 second step and smooth 10.
            transform.rotation=Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime*smooth);
        }
    }

    void Animating(float horizontal, float vertical)
    {
        bool walking = horizontal != 0f || vertical != 0f;
        animator.SetBool("Walking", walking);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only spawned copies of a prefab named BombPick carry this name. A second bomb is left on
        // the ground while one is held.
        if (other.gameObject.name == "BombPick(Clone)" && bombSpawner.haveBomb == false)
        {
            bombSpawner.haveBomb = true;
            bombSpawner.bombSpawnMessage.SetActive(false);
            bombSpawner.bombImage.SetActive(true);
            source.clip = pickUp;
            source.Play();
            Destroy(other.gameObject);
        }
        // Above half but below full, a heart restores full health. With a total of 100, health 70
        // becomes 100. At exactly full neither branch matches, so the heart stays in the world.
        if (other.gameObject.name == "Heart(Clone)" && playerHealth.currentHealth < playerHealth.healthAmount && playerHealth.currentHealth > playerHealth.healthAmount / 2)
        {
            playerHealth.currentHealth = playerHealth.healthAmount;
            Destroy(other.gameObject);
            // Clearing heartSpawn lets SurvivalBombSpawner place the next heart at its following
            // milestone.
            bombSpawner.heartSpawn = false;
            bombSpawner.heartSpawnMessage.SetActive(false);
            source.clip = pickUp;
            source.Play();
        }
        else if (other.gameObject.name == "Heart(Clone)" && playerHealth.currentHealth <= playerHealth.healthAmount / 2)
        {
            playerHealth.currentHealth = playerHealth.currentHealth + healthRecover;
            Destroy(other.gameObject);
            bombSpawner.heartSpawn = false;
            bombSpawner.heartSpawnMessage.SetActive(false);
            source.clip = pickUp;
            source.Play();
        }
    }

    public void Fire()
    {
        animator.SetTrigger("Fire");
        // Each call spawns one bullet at shotSpawn facing the same way, and BulletMover pushes it
        // along that up axis.
        Instantiate(bullet, shotSpawn.position, shotSpawn.rotation);
        source.clip = shotSound;
        source.Play();
    }

    public void LayBomb()
    {
        if (bombSpawner.haveBomb == true)
        {
            // The bomb appears at the player's position. BombController enables its collider after
            // about four seconds.
            Instantiate(bomb, gameObject.transform.position, Quaternion.identity);
            bombSpawner.haveBomb = false;
            bombSpawner.bombImage.SetActive(false);
        }
    }
}
