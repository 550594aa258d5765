/*
 * Jitters the object around a stored origin while shakeOn is set, scaling the jitter by the
 * player's speed and the frame time.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

    public bool shakeOn = false;
    Vector3 originPosition;

    public float amount = 1;
    public float speed = .5f;
    public float shakePower = 0.1f;

    // Use this for initialization
    void Start ()
    {
        originPosition = transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (shakeOn)
        {
            // Resetting to the origin first keeps offsets from piling up; with shakePower 0.1,
            // speed 50 and deltaTime 0.02, the offset lies within a radius of 0.1 × 5 × 0.02 =
            // 0.01.
            transform.position = originPosition;
            Vector2 offset = Random.insideUnitCircle * shakePower * (OBDAVIO_PlayerHandler.Instance.speed/10) * Time.deltaTime;
            transform.position = new Vector3(transform.position.x + offset.x, transform.position.y + offset.y, transform.position.z);
        }

        else
        {
            transform.position = originPosition;
        }
    }

    public void ShakeCameraOn (float sPower)
    {
        // Recaptures the origin from the current position, so calling this mid-shake makes the
        // current offset part of the origin.
        originPosition = transform.position;
        shakeOn = true;
        shakePower = sPower;
    }

    public void ShakeCameraOff ()
    {
        shakeOn = false;
        transform.position = originPosition;
    }
}
