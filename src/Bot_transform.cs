/*
 * Drives a car forward at a fixed rate and moves it between lanes by tilting its heading, so the
 * forward motion carries it sideways. TurningTo turns toward the Left or Right child's rotation
 * through GoTO and starts StopCar. StopCar polls until the car nears the target x, then Turning
 * with toZero restores the saved heading through GoTOZero and pins x to the target. Each coroutine
 * repeats by starting a new copy of itself, and every Turning call first stops all running ones.
 * Local x is clamped to ±6.4 while the game runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bot_transform : MonoBehaviour {
    Rigidbody rigid;
    private Quaternion steeringAngle = Quaternion.identity;
    public float distance;
    public Transform[] wheelModels;
    float wheelRotation;
    float endTime=0;
    float maximumSpeed;
    public Vector2 speedRange;
    bool immobilized=false;
    /// <summary>
    /// Counts takeoff rounds; it scales the speed range and ends the loop at 10.
    /// </summary>
    public int Enter { get; private set; } = 0;
    public float desiredSpeed = 50f;
    System.Random rand = new System.Random();
    int inter = 0;
    public GameObject Left, Stright, Right;
    /// <summary>
    /// Heading saved by TurningTo before a lane change, restored by GoTOZero.
    /// </summary>
    Quaternion lastRotation;
    /// <summary>
    /// Target x of the last finished lane change; GoTOZero pulls x back to it on overshoot.
    /// </summary>
    float lastPos;
    public float timeTurning = 0.5f;
    public float speed;
    public float frame = 0.04f;


    void Awake() {
        rigid = GetComponent<Rigidbody>();
        rigid.drag = 1;
        rigid.angularDrag = 0;
        // Zero maximum angular velocity keeps physics from spinning the body, so heading changes
        // come only from the coroutines writing the transform.
        rigid.maxAngularVelocity = 0;
    }
    #region Moving side ways
    public void TurningTo(Vector3 destination) {
        StopAllCoroutines();
        string nextmove;
        if (DirectionMove(destination) == "Left") {
            nextmove = "Left";
            lastRotation = transform.rotation;
            Turning(nextmove, false);
        }
        else {
            nextmove = "Right";
            lastRotation = transform.rotation;
            Turning(nextmove, false);
        }
        // Started after Turning, because Turning stops all coroutines and would cancel this
        // poller.
        StartCoroutine(StopCar(nextmove, destination));
    }
    string DirectionMove(Vector3 destination) {
        float carX = transform.localPosition.x;
        float destinationX = destination.x;
        string direction=string.Empty;
        // Equal x counts as Left.
        if (carX < destinationX) {
            direction = "Right";
        }
        else {
            direction = "Left";
        }
        return direction;
    }
    /// <summary>
    /// Polls every frame seconds by starting a fresh copy of itself. The lane counts as reached
    /// within 1.5 units of destination.x, measured in local x.
    /// </summary>
    IEnumerator StopCar(string side, Vector3 destination) {
        yield return new WaitForSeconds(frame);
        bool stop = false;
        bool backRight = false;
        if (side == "Left") {
            if (transform.localPosition.x <= destination.x+1.5f) {
                stop = true;
                backRight = true;
            }
        }
        else if (transform.localPosition.x >= destination.x-1.5f) {
            stop = true;
        }
        if (stop) {
            StopAllCoroutines();
            lastPos = destination.x;
            if (backRight) {
                Turning("Right", true, transform.localRotation.y);
            }
            else {
                Turning("Left", true, transform.localRotation.y);
            }
        }
        else {
            StartCoroutine(StopCar(side, destination));
        }
    }
    public void Turning(string side, bool toZero, float? angle = null) {
        StopAllCoroutines();
        // With timeTurning 0.5 and frame 0.04, the repeating steps run about twelve times before
        // endTime passes.
        endTime = Time.time + timeTurning;
        switch (side) {
            case "Left":
                if (!toZero) {
                    StartCoroutine(GoTO("Left", timeTurning));
                }
                else {
                    StartCoroutine(GoTOZero("Left", timeTurning, angle));
                }
                break;
            case "Right":
                if (!toZero) {
                    StartCoroutine(GoTO("Right", timeTurning));
                }
                else {
                    StartCoroutine(GoTOZero("Right", timeTurning, angle));
                }
                break;
            default:
                break;
        }
    }
    IEnumerator GoTO(string side, float TimeTurning) {
        yield return new WaitForSeconds(frame);
        GameObject whichSide = null;
        switch (side) {
            case "Left":
                whichSide = Left;
                break;
            case "Right":
                whichSide = Right;
                break;
            default:
                break;
        }
        // Lerp clamps its fraction to 0..1, so with 0.5 each step closes half the remaining angle
        // to the side marker.
        transform.rotation = Quaternion.Lerp(transform.rotation, whichSide.transform.rotation, TimeTurning);
        if (Time.time < endTime) {
            StartCoroutine(GoTO(side, TimeTurning));
        }
    }
    IEnumerator GoTOZero(string side, float TimeTurning, float? angle) {
        yield return new WaitForSeconds(frame);
        GameObject whichSide = null;
        switch (side) {
            case "Left":
                whichSide = Left;
                break;
            case "Right":
                whichSide = Right;
                break;
            default:
                break;
        }
        // Turns back toward lastRotation whatever the side; side only picks which way x is
        // clamped.
        transform.rotation = Quaternion.Lerp(transform.rotation, lastRotation, TimeTurning);
        if (side == "Left") {
            if (transform.localPosition.x > lastPos) {
                transform.localPosition = new Vector3(lastPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        else {
            if (transform.localPosition.x < lastPos) {
                transform.localPosition = new Vector3(lastPos, transform.localPosition.y, transform.localPosition.z);
            }
        }
        if (Time.time < endTime) {
            // Later steps pass 1, so from the second step on the heading lands exactly on
            // lastRotation.
            StartCoroutine(GoTOZero(side, 1, angle));
        }
    }
    #endregion
    void FixedUpdate() {
        // Velocity magnitude times 3.6, so 10 reads as 36; the car's motion itself comes from
        // Translate, not from this velocity.
        speed = rigid.velocity.magnitude * 3.6f;
        // Moves 50 units per second along the car's own forward axis, so a tilted heading also
        // shifts local x.
        transform.Translate(Vector3.forward * 50 * Time.deltaTime);
        if(ServerHandler.instance.gameStarted)
            DontLetGoesOut();
    }
    #region takeoff 
    IEnumerator takeoff() {
        Enter++;
        yield return new WaitForSeconds(1);
        speedRange.x = Enter * 5;
        speedRange.y = Enter * 5;
        // x plus (y - x) equals y, so with both set to Enter * 5 this is a random value in [0,
        // Enter * 5); for Enter 3, in [0, 15).
        maximumSpeed = (float)rand.NextDouble() * (speedRange.x + (speedRange.y - speedRange.x));
        // The Lerp fraction clamps to 0..1, so desiredSpeed is 0 at distance 10 or less, the full
        // maximum at 60 or more, and half of it at 35.
        desiredSpeed = Mathf.Clamp((maximumSpeed - Mathf.Lerp(maximumSpeed, 0, (distance - 10) / 50)), 0, maximumSpeed);
        rigid.velocity = Vector3.Slerp(rigid.velocity, transform.forward * desiredSpeed, Time.fixedDeltaTime * 3);
        rigid.angularVelocity = Vector3.Slerp(rigid.angularVelocity, Vector3.zero, Time.fixedDeltaTime * 10);
        DontLetGoesOut();
        // Starting from Enter 0, this gives ten rounds one second apart.
        if (Enter < 10) {
            StartCoroutine(takeoff());
        }
    }
    #endregion
    void DontLetGoesOut() {
        if (transform.localPosition.x > 6.4f) {
            transform.localPosition = new Vector3(6.4f, transform.localPosition.y, transform.localPosition.z);
        }
        else if (transform.localPosition.x < -6.4f) {
            transform.localPosition = new Vector3(-6.4f, transform.localPosition.y, transform.localPosition.z);
        }
    }
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        Wheels();
    }
    #region Wheel Move
    void Wheels() {
        for(int i = 0; i < wheelModels.Length; i++) {
            // One shared angle advances once per wheel, so with four wheels it gains four steps a
            // frame; each step is desiredSpeed * 20 degrees per second, 1000 at speed 50.
            wheelRotation += (desiredSpeed*20) * Time.deltaTime;
            wheelModels[i].transform.localRotation = Quaternion.Euler(wheelRotation, 0, 0);
        }
    }
    void ajustStrightMove() {
        // Beyond ±6 local x, cancels any running turn or poller and resets yaw to 0.
        if (transform.localPosition.x > 6) {
            StopAllCoroutines();
            transform.localRotation = Quaternion.Euler(transform.localRotation.x, 0, transform.localRotation.z);
        }
        else if (transform.localPosition.x < -6) {
            StopAllCoroutines();
            transform.localRotation = Quaternion.Euler(transform.localRotation.x, 0, transform.localRotation.z);
        }
    }
    #endregion
}
