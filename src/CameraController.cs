using UnityEngine;

[System.Serializable]
public class Limits
{
    public float xMin, xMax, yMin, yMax, zMin;
}

public class CameraController : MonoBehaviour {

	public GameObject player;
    public Limits limits;

	private Vector3 offset;

    private float amplitude;
    private float duration;
    private bool isShaking;

	// Use this for initialization
	void Start () {
        amplitude = 0.5f;
        duration = 2f;
        isShaking = false;
		// Offset is taken once, so the camera keeps the scene's starting distance from the player.
		offset = transform.position - player.transform.position;
	}

    void Update()
    {
        if (isShaking == true)
        {
            // Random jitter up to 0.5 units per frame; FixedUpdate then snaps the camera back to
            // the follow position.
            transform.localPosition = transform.localPosition + Random.insideUnitSphere * amplitude;
            // Invoked every shaking frame, so several StopShaking calls queue up; the first one
            // ends the shake after 2 seconds and cancels the rest.
            Invoke("StopShaking", duration);
        }
    }

    void FixedUpdate () {
		transform.position = player.transform.position + offset;

		transform.position = new Vector3 (

			Mathf.Clamp(transform.position.x, limits.xMin, limits.xMax),
			Mathf.Clamp(transform.position.y, limits.yMin, limits.yMax),
            limits.zMin
		);

	}

    public void Shake()
    {
        isShaking = true;
    }

    void StopShaking()
    {
        isShaking = false;
        CancelInvoke("StopShaking");
    }
}
