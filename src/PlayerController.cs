/*
 * Moves the player from a virtual joystick, keeps it inside limits, and turns it toward the stick.
 * It also fires and handles bomb pickup and laying. The held-bomb state lives in the BombSpawner
 * on the managers object: it is set here when a pickup is touched and cleared when a bomb is laid.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class PlayerLimits
{
    public float xMin, xMax, yMin, yMax, zMin;
}

public class PlayerController : MonoBehaviour {

    public GameObject managers;
    public GameObject joystickBG;
    public PlayerLimits limits;
    public GameObject bullet;
    public Transform shotSpawn;
    public AudioClip shotSound;
    public AudioClip pickUp;
    public GameObject bomb;
    public float speed;
    public float smooth;

    private Rigidbody2D rb;
    private VirtualJoystick virtualJoystick;
    private BombSpawner bombSpawner;
    private Vector2 movement;
    private Vector2 rotation;
    private Animator animator;
    private AudioSource source;

    // Use this for initialization
    void Start () 
    {
        rb = GetComponent<Rigidbody2D>();
        virtualJoystick = joystickBG.GetComponent<VirtualJoystick>();
        bombSpawner = managers.GetComponent<BombSpawner>();
        animator = GetComponent<Animator>();
        source = GetComponent<AudioSource>();
        // Stops contacts from spinning the body, so only Move changes its facing.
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

        // Clamping happens before the force is added, so a push can carry the player past a limit
        // until the next step pulls it back. z is pinned to zMin.
        transform.position = new Vector3 (

			Mathf.Clamp(transform.position.x, limits.xMin, limits.xMax),
			Mathf.Clamp(transform.position.y, limits.yMin, limits.yMax),
            limits.zMin
		);

        rb.AddForce(movement * speed);

        if (horizontal != 0 || vertical != 0)
        {
            // Atan2 gives 0 degrees along +x, and subtracting 90 turns the local up axis toward
            // the stick. Stick up (0,1) gives 0, and stick right (1,0) gives -90.
            float angle = Mathf.Atan2(vertical, horizontal) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));
            // Each step turns a fraction deltaTime*smooth of the remaining way. A 0.02 second step
            // with smooth 10 covers 20 percent.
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
        // Instantiate adds "(Clone)" to the prefab name, so this matches spawned copies of a
        // prefab named BombPick. A pickup touched while a bomb is already held stays in place.
        if (other.gameObject.name == "BombPick(Clone)" && bombSpawner.haveBomb == false)
        {
            bombSpawner.haveBomb = true;
            bombSpawner.bombSpawnMessage.SetActive(false);
            bombSpawner.bombImage.SetActive(true);
            source.clip = pickUp;
            source.Play();
            Destroy(other.gameObject);
        }
    }

    public void Fire()
    {
        animator.SetTrigger("Fire");
        // Every call spawns one bullet at shotSpawn with its rotation, so BulletMover drives it
        // along shotSpawn's up axis.
        Instantiate(bullet, shotSpawn.position, shotSpawn.rotation);
        source.clip = shotSound;
        source.Play();
    }

    public void LayBomb()
    {
        if (bombSpawner.haveBomb == true)
        {
            // The bomb appears at the player's position. BombController then runs a four-second
            // fuse before its collider is enabled.
            Instantiate(bomb, gameObject.transform.position, Quaternion.identity);
            bombSpawner.haveBomb = false;
            bombSpawner.bombImage.SetActive(false);
        }
    }
}
