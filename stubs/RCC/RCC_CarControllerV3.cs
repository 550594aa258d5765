// Stand-in for Realistic Car Controller's RCC_CarControllerV3 (the plug-in is not available here). No wheel
// physics: while the controller and the engine are on, the car throttles itself forward, its forward speed
// rising toward maxspeed (km/h) at engineTorque / 2000 m/s² (a 2000 kg car on 1 m wheels) and falling back at
// that rate when above it; with either off it rolls out at 5 m/s². The speed lives in the Rigidbody's velocity
// (which the Rigidbody moves by), or, with no Rigidbody, in the controller, which moves the transform itself.
// There is no steering input here; highspeedsteerAngle is kept for whoever reads it.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    const float VehicleMass = 2000f, RollOut = 5f, DistractTime = 0.5f, DistractSpeed = 5f;
    static RCC_CarControllerV3 instance;

    /// <summary>The car that woke up last (or, when it is gone, any active car).</summary>
    public static RCC_CarControllerV3 Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<RCC_CarControllerV3>();
            return instance;
        }
    }

    public Rigidbody rigid;
    public bool canControl = true;
    public bool engineRunning = true;
    public float engineTorque = 2000f;
    public float maxspeed = 220f;
    public float highspeedsteerAngle = 5f;
    /// <summary>"Left" or "Right": the side distracting() swerves the car to.</summary>
    public string directionHole = "Right";
    Vector3 ownVelocity;
    float distractTimer;

    /// <summary>The body's speed in km/h.</summary>
    public float speed { get { return (rigid != null ? rigid.velocity : ownVelocity).magnitude * 3.6f; } }

    void Awake()
    {
        instance = this;
        if (rigid == null) rigid = GetComponent<Rigidbody>();
    }

    void OnDestroy() { if (ReferenceEquals(instance, this)) instance = null; }

    public void EnableController() { canControl = true; }
    public void DisableController() { canControl = false; }
    public void EnableEngine() { engineRunning = true; }
    public void DisableEngine() { engineRunning = false; }

    /// <summary>A push forward of that many m/s at once (the boost).</summary>
    public void highVelocity(float amount) { Velocity += transform.forward * amount; }

    /// <summary>Swerves the car sideways toward directionHole for half a second (a slip).</summary>
    public void distracting() { distractTimer = DistractTime; }

    Vector3 Velocity
    {
        get { return rigid != null ? rigid.velocity : ownVelocity; }
        set { if (rigid != null) rigid.velocity = value; else ownVelocity = value; }
    }

    void FixedUpdate()
    {
        float step = Time.fixedDeltaTime;
        Vector3 forward = transform.forward, right = transform.right, v = Velocity;
        float along = Vector3.Dot(v, forward);
        float target = canControl && engineRunning ? (maxspeed > 0f ? maxspeed : 0f) / 3.6f : 0f;
        float rate = canControl && engineRunning ? engineTorque / VehicleMass : RollOut;
        v += forward * (Mathf.MoveTowards(along, target, rate * step) - along);
        if (distractTimer > 0f)
        {
            float side = directionHole == "Left" ? -1f : 1f;
            distractTimer -= step;
            float lateral = distractTimer > 0f ? side * DistractSpeed : 0f;
            v += right * (lateral - Vector3.Dot(v, right));
        }
        Velocity = v;
        if (rigid == null) transform.position += ownVelocity * step;
    }
}
