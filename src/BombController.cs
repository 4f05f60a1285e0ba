using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombController : MonoBehaviour
{
    public AudioClip bip;
    public AudioClip explode;
    public Sprite bomb_1;
    public Sprite bomb_2;
    public Sprite bomb_3;
    public Sprite explosion;

    /// <summary>
    /// Found by name at Start, so the scene camera must be called "Main Camera" and carry a
    /// CameraController.
    /// </summary>
    private GameObject camara;
    private CameraController cameraController;
    private SpriteRenderer bomb;
    private CircleCollider2D colider;
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        camara = GameObject.Find("Main Camera");
        cameraController = camara.GetComponent<CameraController>();
        bomb = GetComponent<SpriteRenderer>();
        colider = GetComponent<CircleCollider2D>();
        source = GetComponent<AudioSource>();
        // The blast collider stays off through the fuse so nothing is hit until the bomb actually
        // explodes.
        colider.enabled = false;
        StartCoroutine("Explosion");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fuse sequence: three one-second beeps with a new sprite each, then the blast one second
    /// later, so about 4 seconds from placement to explosion.
    /// </summary>
    IEnumerator Explosion()
    {
        yield return new WaitForSeconds(1f); //1 Segundo

        //Cambiar sprite a bomb_1
        bomb.sprite = bomb_1;
        source.clip = bip;
        source.Play();

        //Delay 1 segundo
        yield return new WaitForSeconds(1f);

        //Cambiar sprite a bomb_2
        bomb.sprite = bomb_2;
        source.clip = bip;
        source.Play();

        //Delay 1 segundo
        yield return new WaitForSeconds(1f);

        //Cambiar sprite a bomb_3
        bomb.sprite = bomb_3;
        source.clip = bip;
        source.Play();

        //Delay 1 segundo
        yield return new WaitForSeconds(1f);

        //Cambiar sprite a explosion
        bomb.sprite = explosion;
        // Scale is reset to 1 so the explosion sprite shows at full size whatever scale the bomb
        // prefab uses.
        bomb.transform.localScale = new Vector3(1f, 1f, 1f);
        source.clip = explode;
        source.Play();
        cameraController.Shake();
        // Enabling the collider only now limits damage to the blast frame onward; the object
        // lingers 2 seconds so the sound and sprite finish.
        colider.enabled = true;
        
        Destroy(this.gameObject, 2f);
    }
}
