///-------------------------------------------------------------------------------------
/// SampleAI.cs
///
///==============!!! Disclaimer, Attention, Notice, Note !!!==============
///The source code here has been purposefully simplified for demonstration 
///purposes, and in order to keep the script code short and easy to understand.
///As an example, there is no use of the Singleton pattern, and error checking 
///has been kept to a minimum. It is a basic AI for the default rigidbody puck.
///
///The only reason it works is because all the colliders in the scene are frictionless.
///==============!!! Disclaimer, Attention, Notice, Note !!!==============
/// 
/// This is an example of a computer controlled AI for meteoric soccer.
/// The goal of the AI is to always try to get a hit.
/// Do not confuse the words "puck" with "ball."
///
///  The AI aims for the puck's radius tangent to the ball that is also tangent 
///  to the center of the goal. In other words, the line that is drawn from the center 
///  of the goal (goalCenter.transfrom) to the center of the ball and continued past 
///  reaches the user controlled puck.
///
///  The returned vector is the line from the tangent hit point of the ball to the 
///  puck's tangent hit point pointPP, and this is the impulse direction that the AI 
///  will apply to the puck.
///
///-------------------------------------------------------------------------------------
using UnityEngine;


/// <summary>
/// The Class for the AI.
/// The attached script to the AI puck.
/// </summary>
public class SampleAI : MonoBehaviour {

    //==============GameObject Variables==============
    /// <summary>
    /// The ai's puck - the rigidbody.
    /// </summary>
    public GameObject puck;
    /// <summary>
    /// The ball that the AI is attempting to hit into the goal.
    /// </summary>
    public GameObject ball;
    /// <summary>
    /// The center of the goal AI must hit the ball through.
    /// </summary>
    public GameObject goalCenter;

    //==============Debuging Variables==============
    /// <summary>
    /// Turn on the debug lines and points.
    /// </summary>
    public bool debugMode = true;
    /// <summary>
    /// This is the goal center variable used in the debug mode
    /// </summary>
    private Vector3 goalCenterPos;
    /// <summary>
    /// This is where you can choose where the points to go, A, B, C, and D
    /// </summary>
    public GameObject gA, gB, gC, gD;
    /// <summary>
    /// This is the point at the center of the pucks radius where the hit is comes from
    /// </summary>
    public GameObject HitPoint;
    /// <summary>
    /// These are the two points where the tangent hit is
    /// </summary>
    public GameObject  puckHit1, puckHit2;






    /// <summary>
    /// Computes the tangent points between the puck and the ball and returns the hit vector.
    /// </summary>
    private Vector3 CircleTangentEngine(Vector3 puckPos, Vector3 ballPos, Vector3 targePos)
    {
        // https://stackoverflow.com/questions/27112324/how-to-find-an-imaginary-circle-with-three-given-centre-of-circles
        float Apuck, Bpuck, Abal, Bbal, puckRad, ballRad;
        Vector3 pointA, pointB, pointC, pointD, PointM, ReverseHitPoint;
        Vector3 puckHitPoint1 = Vector3.zero;
        Vector3 puckHitPoint2 = Vector3.zero;
        //Coordinates and radius of the puck
        Apuck = puckPos.z;
        Bpuck = puckPos.x;
        puckRad = puck.transform.localScale.z / 2;
        //Coordinates and radius of the ball
        Abal = ballPos.z;
        Bbal = ballPos.x;
        ballRad = ball.transform.localScale.z / 2;


        // Center of imaginary circle
        float ImagCenterA = (Abal * puckRad + Apuck * ballRad) / (puckRad + ballRad);
        float ImagCenterB = (Bbal * puckRad + Bpuck * ballRad) / (puckRad + ballRad);

        PointM = new Vector3(ImagCenterB, 0, ImagCenterA);
        Debug.Log(PointM);


        //Squared distance from the imaginary circle center to the puck center
        float lineForImagCircPuckCenter = Mathf.Pow(ImagCenterA - Apuck, 2) + Mathf.Pow(ImagCenterB - Bpuck, 2);
        // Tangent points from M to the puck circle; the square root is NaN when M lies inside the
        // puck (distance squared below puckRad squared).
        pointA = new Vector3((Mathf.Pow(puckRad, 2) * (ImagCenterB - Bpuck) - puckRad * (ImagCenterA - Apuck) * Mathf.Sqrt(lineForImagCircPuckCenter - Mathf.Pow(puckRad, 2))) / lineForImagCircPuckCenter + Bpuck, 0,
                             (Mathf.Pow(puckRad, 2) * (ImagCenterA - Apuck) + puckRad * (ImagCenterB - Bpuck) * Mathf.Sqrt(lineForImagCircPuckCenter - Mathf.Pow(puckRad, 2))) / lineForImagCircPuckCenter + Apuck);

        pointB = new Vector3((Mathf.Pow(puckRad, 2) * (ImagCenterB - Bpuck) + puckRad * (ImagCenterA - Apuck) * Mathf.Sqrt(lineForImagCircPuckCenter - Mathf.Pow(puckRad, 2))) / lineForImagCircPuckCenter + Bpuck, 0,
                             (Mathf.Pow(puckRad, 2) * (ImagCenterA - Apuck) - puckRad * (ImagCenterB - Bpuck) * Mathf.Sqrt(lineForImagCircPuckCenter - Mathf.Pow(puckRad, 2))) / lineForImagCircPuckCenter + Apuck);

        // Same construction for the ball circle, giving its two tangent points C and D.
        float lineForImagCircBallCenter = Mathf.Pow(ImagCenterA - Abal, 2) + Mathf.Pow(ImagCenterB - Bbal, 2);

        pointC = new Vector3((Mathf.Pow(ballRad, 2) * (ImagCenterB - Bbal) - ballRad * (ImagCenterA - Abal) * Mathf.Sqrt(lineForImagCircBallCenter - Mathf.Pow(ballRad, 2))) / lineForImagCircBallCenter + Bbal, 0,
                             (Mathf.Pow(ballRad, 2) * (ImagCenterA - Abal) + ballRad * (ImagCenterB - Bbal) * Mathf.Sqrt(lineForImagCircBallCenter - Mathf.Pow(ballRad, 2))) / lineForImagCircBallCenter + Abal);

        pointD = new Vector3((Mathf.Pow(ballRad, 2) * (ImagCenterB - Bbal) + ballRad * (ImagCenterA - Abal) * Mathf.Sqrt(lineForImagCircBallCenter - Mathf.Pow(ballRad, 2))) / lineForImagCircBallCenter + Bbal, 0,
                             (Mathf.Pow(ballRad, 2) * (ImagCenterA - Abal) - ballRad * (ImagCenterB - Bbal) * Mathf.Sqrt(lineForImagCircBallCenter - Mathf.Pow(ballRad, 2))) / lineForImagCircBallCenter + Abal);



        float slopeExternalTangent;     //Slope of the external tangent line from the puck to the ball.
        Vector3 p1, p2;
        Vector3 pointPP;

        // Equal z would divide by zero in the slope, so the two ball-edge points are taken
        // straight along x instead.
        if (ballPos.z == targePos.z)
        {
            slopeExternalTangent = float.PositiveInfinity;        //If it is the same line, it is assigned infinity.

            p1 = new Vector3(ballRad + ballPos.x, 0, ballPos.z);
            p2 = new Vector3(-ballRad + ballPos.x, 0, ballPos.z);
        }
        else
        {

            // This is dx/dz of the ball-goal line, so points at ballRad along (slope, 1)
            // normalised lie on that line; e.g. slope 0 gives ballPos plus or minus ballRad in z.
            slopeExternalTangent = (ballPos.x - targePos.x) / (ballPos.z - targePos.z);

            p1 = new Vector3(slopeExternalTangent * Mathf.Sqrt(Mathf.Pow(ballRad, 2) / (slopeExternalTangent * slopeExternalTangent + 1)) + ballPos.x, 0,
                             Mathf.Sqrt(Mathf.Pow(ballRad, 2) / (slopeExternalTangent * slopeExternalTangent + 1)) + ballPos.z);

            p2 = new Vector3(slopeExternalTangent * -Mathf.Sqrt(Mathf.Pow(ballRad, 2) / (slopeExternalTangent * slopeExternalTangent + 1)) + ballPos.x, 0,
                              -Mathf.Sqrt(Mathf.Pow(ballRad, 2) / (slopeExternalTangent * slopeExternalTangent + 1)) + ballPos.z);
        }




        //What's really important is which one of the next points is closer to the puck
        //The point to hit at the ball is the closer point among p1 and p2

        if (Vector3.Distance(puckPos, p1) > Vector3.Distance(puckPos, p2))
        {   //if the distance from the puck to p1 is larger than the distance from the puck and p2
            ReverseHitPoint = p2;
        }
        else
        {
            ReverseHitPoint = p1;
        }

        // this is all the advanced AI part

        if (Vector3.Distance(puckPos, pointD) > Vector3.Distance(puckPos, ReverseHitPoint) && Vector3.Distance(puckPos, pointC) > Vector3.Distance(puckPos, ReverseHitPoint)&& Vector3.Angle(ballPos - targePos, ballPos - puckPos) > 90.0f)
        {
            // Angle at the ball between tangent point D and the reverse point, converted to
            // radians for Atan2 arithmetic.
            float TheA = Vector3.Angle(pointD - ballPos, ReverseHitPoint - ballPos) * Mathf.Deg2Rad;
            // Atan2(x, z) measures the heading from the z axis, matching the (tan, 0, 1) direction
            // used below.
            float Angle_BA = Mathf.Atan2(pointB.x - puckPos.x, pointB.z - puckPos.z) - TheA;

            //Substituting the angle in the above calculation to the (TanΘ, 0, 1) vector coordinates
            float slopeLinePuckCenterAndExTangent = Mathf.Tan(Angle_BA);  //Slope of the line from the contact point of p1 tangent to the center of the puck.
            puckHitPoint1 = new Vector3(slopeLinePuckCenterAndExTangent * Mathf.Sqrt(Mathf.Pow(puckRad, 2) / (slopeLinePuckCenterAndExTangent * slopeLinePuckCenterAndExTangent + 1)) + puckPos.x, 0,
                             Mathf.Sqrt(Mathf.Pow(puckRad, 2) / (slopeLinePuckCenterAndExTangent * slopeLinePuckCenterAndExTangent + 1)) + puckPos.z);

            puckHitPoint2 = new Vector3(slopeLinePuckCenterAndExTangent * -Mathf.Sqrt(Mathf.Pow(puckRad, 2) / (slopeLinePuckCenterAndExTangent * slopeLinePuckCenterAndExTangent + 1)) + puckPos.x, 0,
                              -Mathf.Sqrt(Mathf.Pow(puckRad, 2) / (slopeLinePuckCenterAndExTangent * slopeLinePuckCenterAndExTangent + 1)) + puckPos.z);

            //The contact point on the puck is the one closer to the ball
            if (Vector3.Distance(ballPos, puckHitPoint1) > Vector3.Distance(ballPos, puckHitPoint2))
            {
                pointPP = puckHitPoint2;
            }
            else
            {
                pointPP = puckHitPoint1;
            }
        }
        else
        {
            // No shot: everything is zeroed so the returned vector is zero and debug markers
            // collapse to the origin.
            pointPP = Vector3.zero;
            puckHitPoint2 = Vector3.zero;
            puckHitPoint1 = Vector3.zero;
            ReverseHitPoint = Vector3.zero;
            pointD = Vector3.zero;
            pointC = Vector3.zero;
            pointB = Vector3.zero;
            pointA = Vector3.zero;
            goalCenterPos = Vector3.zero;

        }

        if (debugMode == true)
        {
            // Only the debug lines below use this copy; the aiming test above uses targePos.
            goalCenterPos = goalCenter.transform.position;
            //These are all the points so we can visualize the pipline of the AI
            gA.transform.position = pointA;
            gB.transform.position = pointB;
            gC.transform.position = pointC;
            gD.transform.position = pointD;
            HitPoint.transform.position = ReverseHitPoint;
            puckHit1.transform.position = puckHitPoint1;
            puckHit2.transform.position = puckHitPoint2;

            Debug.DrawLine(pointA, pointC, Color.yellow);
            Debug.DrawLine(pointB, pointD, Color.yellow);

            //draw an infinite ray instead

            Debug.DrawRay(pointA, pointA - pointC, Color.yellow);
            Debug.DrawRay(pointB, pointB - pointD, Color.yellow);
            Debug.DrawRay(pointC, pointC - pointA, Color.yellow);
            Debug.DrawRay(pointD, pointD - pointB, Color.yellow);

            //the raycast sends out the line from the z vector of the ball with inf of 5.0
            Debug.DrawRay(ball.transform.position, 5.0f * (ball.transform.position - pointC), Color.red);
            Debug.DrawRay(ball.transform.position, 5.0f * (ball.transform.position - pointD), Color.red);

            Debug.DrawRay(puck.transform.position, 5.0f * (pointC - pointA), Color.green);
            Debug.DrawRay(puck.transform.position, 5.0f * (pointD - pointB), Color.green);


            //draw a line from the ball to usertarget
            Debug.DrawLine(ball.transform.position, goalCenterPos, Color.magenta);
            //draw an infinite line from the ball to usertarget
            Debug.DrawRay(ball.transform.position, ball.transform.position - goalCenterPos, Color.magenta);


            //draw a line from point
            Debug.DrawLine(pointC, pointD, Color.blue);

            Debug.DrawRay(puck.transform.position, -(pointPP - ReverseHitPoint), Color.cyan);
        }

        // Direction from the ball contact point to the puck contact point; zero means no shot this
        // frame.
        return (pointPP - ReverseHitPoint);

    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // The result is discarded here; the call only refreshes debug visuals.
        CircleTangentEngine(puck.transform.position, ball.transform.position, goalCenter.transform.position);

    }
}
