/*
 * Pushes the bullet along its local up axis with a force every physics step, so it keeps speeding
 * up. It destroys itself on its first trigger or collision contact.
 */
using UnityEngine;

public class BulletMover : MonoBehaviour {

    public float speed;

    private Rigidbody2D rb;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody2D>();
    }
	
	void FixedUpdate() {
        rb.AddForce(transform.up * speed);
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        Destroy(gameObject);
    }

}
