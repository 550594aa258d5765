/*
 * Keeps a networked car in sync through Photon. The owning client writes its position, rotation
 * and Rigidbody velocity into each serialization pass. Remote copies store the latest values with
 * their local arrival time. Once the game has started, FixedUpdate extrapolates those copies along
 * the received velocity and eases them toward that point.
 */
using UnityEngine;

public class NetworkChar : Photon.MonoBehaviour
{
    public RCC_CarControllerV3 CarController { get ; private set ; }
    private float steerAngle = 0f;
    private Quaternion realRotation;
    private Vector3 correctPlayerPos;
    private Quaternion correctPlayerRot;
    private Vector3 currentVelocity;
    private float updateTime;
    private Vector3 realVelocity;
    public bool spawned;
    private float speed;
    private Vector3 realPosition;
    private Transform wheel_FL;
    private Transform wheel_FR;
    private Transform wheel_RR;
    private Transform wheel_RL;
    private Quaternion wheel_FL_rotation;
    private Quaternion wheel_FR_rotation;
    private Quaternion wheel_RR_rotation;
    private Quaternion wheel_RL_rotation;
    private Rigidbody rb;
    public Quaternion RotationAtLastPacket { get ; private set ; }
    
    
    private int health;
    private float timeUpdating = 0.015f;
    private int lastHealth = 6;

    void Awake()
    {
        // Cached early because the owner's serialization reads rb.velocity, which requires a
        // Rigidbody on this object.
        rb = GetComponent<Rigidbody>();
    }
    void Start()
    {
        // Needs a WheelTransforms child holding all four named wheels; if one is absent, Find
        // returns null and the .transform access throws.
        wheel_FL = transform.Find("WheelTransforms").transform.Find("Wheel_FL").transform;
        wheel_FR = transform.Find("WheelTransforms").transform.Find("Wheel_FR").transform;
        wheel_RR = transform.Find("WheelTransforms").transform.Find("Wheel_RR").transform;
        wheel_RL = transform.Find("WheelTransforms").transform.Find("Wheel_RL").transform;
    }
    public void FixedUpdate()
    {
        if (ServerHandler.instance.gameStarted)
        {
            // The owner moves by its own physics, so only remote copies are steered here.
            if (!photonView.isMine)
            {
                    
                // Predicts the current position from the last packet; for example, 0.1 s after a
                // packet with velocity (10,0,0), the target is 1 unit ahead of the received
                // position.
                Vector3 newPos = correctPlayerPos + (currentVelocity * (Time.time - updateTime));

                // Lerp clamps its factor to 1, so with 0.1 s elapsed the car covers 10% of the
                // gap, and a packet older than one second snaps it to the target.
                transform.position = Vector3.Lerp(transform.position, newPos, Time.time - updateTime);
                transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.time - updateTime);
            }
            
        }
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // The receiver reads these values in this same order, so the two blocks must change
            // together.
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rb.velocity);
        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            correctPlayerRot = (Quaternion)stream.ReceiveNext();
            currentVelocity = (Vector3) stream.ReceiveNext();
            // Local arrival time, not send time, so network delay is not counted in the
            // extrapolation.
            updateTime = Time.time; 
        }
    }
}
