using UnityEngine;

public class BGMusic : MonoBehaviour
{
    public AudioClip bgMusic;

    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an AudioSource on the same object; the clip is swapped in here so the inspector
        // field decides what plays.
        source = GetComponent<AudioSource>();
        source.clip = bgMusic;
        source.Play();
    }
}
