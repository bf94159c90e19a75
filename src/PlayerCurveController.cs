using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Curve motion for player
/// </summary>
public class PlayerCurveController : MonoBehaviour
{
    [Header ("Respawn Curve")]
    public float respawnCurveSpeed; //player's speed on respawn curve
    public float xOffsetFromHitCurveEnd; //offset from hit curve end
    public float yOffsetFromGround; //offset from ground on the end of respawn curve

    [Header("Death Hit Curve")]
    public GameObject hitCurve;
    public float minHitCurveSpeed;
    public float maxHitCurveSpeed;
    public float hitCurveSpeedModifier;
    
    [Header("Bump from obstacle Curve")]
    public GameObject bumpCurve;
    public float bumpCurveSpeed;
    private int bumpCurvePointCounter;
    private GameObject bumpCurveObject;

    private GameObject hitCurveObject;
    private GameObject curveObject;
    private BGCurve curve;

    private BGCcMath math;

    private BGCcCursorObjectTranslate curveTranslate;
    private BGCcCursorObjectRotate curveRotate;
    private BGCcCursorChangeLinear curveCursorChange;
    private int pointCounter;
    
    private BGCcCursor hitCursor;
    private BGCcCursorChangeLinear hitCursorChange;
    private BGCurve hCurve;
    private BGCcMath hitMath;
    private int hitCurvePointCounter;
    private PlayerController player;

    private float ground;
    

    private void Awake()
    {
        // get reference to player and ground object
        player = FindObjectOfType<PlayerController>();
        // The ground line sits half the camera zone's height below zero, so it assumes the camera
        // zone is centred on y = 0.
        ground = -FindObjectOfType<CameraMover>().cameraZone.y / 2;
    }



    #region respawn curve
    /// <summary>
    /// Create curve for player respawn
    /// </summary>
    private void CreateCurve()
    {
        // This reads the last point of hCurve, so it must run while the hit curve still exists;
        // Continue builds this curve before destroying the hit curve.
        curveObject = new GameObject("RespawnCurve");
        curve = curveObject.AddComponent<BGCurve>();

        //set rendering mode to 2D
        curve.Mode2D = BGCurve.Mode2DEnum.XY;

        //create 2 points - player's position, position from which player's will jump on ground

        curve.AddPoint(new BGCurvePoint(curve, transform.position, BGCurvePoint.ControlTypeEnum.BezierSymmetrical,
            hCurve.Points[hCurve.Points.Length-1].ControlFirstLocal,
            hCurve.Points[hCurve.Points.Length-1].ControlSecondLocal));
        // The end point is fixed in world space at x = xOffsetFromHitCurveEnd, not relative to the
        // player, so the respawn always lands at the same horizontal spot.
        curve.AddPoint(new BGCurvePoint(curve, new Vector3(xOffsetFromHitCurveEnd, ground + yOffsetFromGround, 0),
            BGCurvePoint.ControlTypeEnum.BezierSymmetrical, new Vector3(-1, 0, 0), new Vector3(1, 0, 0))); //create points

        //setup math
        math = curveObject.AddComponent<BGCcMath>();
        // Tangents are computed as well as positions because the rotate component needs them to
        // orient the player along the curve.
        math.Fields = BGCurveBaseMath.Fields.PositionAndTangent;

        //create cursor to move player
        curveObject.AddComponent<BGCcCursor>();

        curveCursorChange = curveObject.AddComponent<BGCcCursorChangeLinear>();
        curveCursorChange.Speed = respawnCurveSpeed;
        // Stop keeps the cursor at the end instead of wrapping, so the player is not carried back
        // to the start of the curve.
        curveCursorChange.OverflowControl = BGCcCursorChangeLinear.OverflowControlEnum.Stop;
        // PointReached fires for each point the cursor reaches, and CurveFinished counts those
        // events to detect the end.
        curveCursorChange.PointReached += CurveFinished;

        //move player component
        curveTranslate = curveObject.AddComponent<BGCcCursorObjectTranslate>();
        curveTranslate.ObjectToManipulate = player.transform;

        //rotate player component
        curveRotate = curveObject.AddComponent<BGCcCursorObjectRotate>();
        curveRotate.ObjectToManipulate = player.transform;
        // The -90 degree Y offset turns the curve's tangent direction into the sprite's facing in
        // the XY plane.
        curveRotate.OffsetAngle = new Vector3(0, -90, 0);
    }
    #endregion

    #region curve events
    /// <summary>
    /// Destroy or Go to new point in curve
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CurveFinished(object sender, EventArgs e)
    {
        pointCounter++;
        // With two points, the first event ends the respawn; the counter is reset so the next
        // respawn starts counting from zero.
        if (pointCounter == curve.Points.Length - 1)
        {

            //enable controls
            player.enableControls = true;
            
            //stop respawn and enable animation of player
            player.DelayStopRespawn(2f);

            //destroy curve
            Destroy(curveObject);
            pointCounter = 0;
        }
        
    }
    #endregion

    #region hit curve
    /// <summary>
    /// Create curve for player when it hits the obstacle
    /// </summary>
    public void CreateHitCruve()
    {
        //instantiate hit curve
        hitCurveObject = Instantiate(hitCurve);
        hCurve = hitCurveObject.GetComponent<BGCurve>();
        hitMath = hitCurveObject.GetComponent<BGCcMath>();

        //get cursor on hit curve and it's speed control component 
        hitCursor = hCurve.GetComponent<BGCcCursor>();
        hitCursorChange = hCurve.GetComponent<BGCcCursorChangeLinear>();

        //locate curve to local position of player
        for (int i = 0; i < hCurve.Points.Length; i++)
        {
            //set the position of last point to the fixed
            //transfer other points from local to global
            //setup the point where curve is near to the ground
            if (i != hCurve.Points.Length-1)
            {
                // The second-to-last point keeps its own x, and its y is set halfway between the
                // player and the landing height. For example, player y 4 with landing height -3
                // gives y 0.5.
                if (i != hCurve.Points.Length - 2)
                {
                    // Earlier points are authored relative to the player and are shifted by the
                    // player's current position.
                    hCurve.Points[i].PositionLocal = transform.position + hCurve.Points[i].PositionLocal;
                }
                else
                {
                    hCurve.Points[i].PositionLocal = new Vector3(hCurve.Points[i].PositionLocal.x, (transform.position.y + ground + yOffsetFromGround)/2f, 0);
                }
            }
            else
            {
                // The last point lands directly under the player's x, at the same height the
                // respawn curve will finish.
                hCurve.Points[i].PositionLocal = new Vector3(transform.position.x, ground + yOffsetFromGround, 0);
            }
            
        }

        //get translate component
        hCurve.GetComponent<BGCcCursorObjectTranslate>().ObjectToManipulate = transform;
        hCurve.GetComponent<BGCcCursorObjectRotate>().ObjectToManipulate = transform;

        // HitCurveEvents counts points and starts the slow-down when the counter reaches 2, so the
        // prefab is assumed to have at least three points.
        hitCursorChange.PointReached += HitCurveEvents;

        StartCoroutine(ChangeCursorSpeed());
    }

    /// <summary>
    /// Change speed of cursor on hit curve
    /// by it's distance (more far = faster we go)
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeCursorSpeed()
    {
        // The loop ends when the cursor stops at the end of the curve. Speed grows with the
        // distance travelled. For example, min 2, modifier 0.5 and distance 10 give 7, which is
        // then clamped to the max.
        while (!hitCursorChange.Stopped)
        {
            //change cursor speed by it's distance
            float curveSpeed = (minHitCurveSpeed + (hitCursor.Distance * hitCurveSpeedModifier));

            //clamp speed to max and min
            curveSpeed = Mathf.Clamp(curveSpeed, minHitCurveSpeed, maxHitCurveSpeed);


            hitCursorChange.Speed = curveSpeed;

            yield return new WaitForEndOfFrame();
        }
        
        yield return null;
    }
    #endregion

    #region hit time scale
    /// <summary>
    /// Change time scale to 0 by player's distance from
    /// end of a hit curve
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeScaleTime()
    {
        //distance to the end
        float endDistance = hitMath.Math[2].DistanceFromEndToOrigin;
        // Math[2] is the section starting at point index 2, so the slow-down spans the rest of the
        // curve from that point.
        float distance;
        float timeScaleVar;

        //if player move
        while (Time.timeScale > 0.01f)
        {
            //current distance to end
            distance = hitCursor.Distance;

            //setup timescale value
            timeScaleVar = (endDistance - distance);

            //clamp it
            Time.timeScale = Mathf.Clamp01(timeScaleVar);

            yield return null;
        }
        //lock time scale at 0.01
        Time.timeScale = 0.01f;
        Messenger.Broadcast("showContinue"); //activate continue screen
    }
    #endregion

    #region hit curve events
    //curve events
    private void HitCurveEvents(object sender, EventArgs e)
    {
        hitCurvePointCounter++;
        //if it's last point then change time scale by distance
        if (hitCurvePointCounter == 2)
        {
            StartCoroutine(ChangeScaleTime());
        }
    }
    #endregion


    #region continue != continue
    private void Continue()
    {
        hitCurvePointCounter = 0;
        // CreateCurve must run before Destroy because it reads the end point of hCurve.
        CreateCurve();
        Destroy(hitCurveObject);
    }
    private void NotContinue()
    {
        hitCurvePointCounter = 0;
        Destroy(hitCurveObject);
        // Stopping every coroutine on the player also cancels any pending respawn, and the
        // animator is turned back on directly.
        player.StopAllCoroutines();
        player.respawning = false;
        player.anim.enabled = true;
    }
    #endregion

    #region bump curve
    /// <summary>
    /// Create curve for player when it bumps into an obstacle from above or below
    /// </summary>
    public void CreateBumpCurve()
    {
        //create bump curve
        bumpCurveObject = Instantiate(bumpCurve);
        BGCurve bCurve = bumpCurveObject.GetComponent<BGCurve>();
        BGCcCursorChangeLinear bumpCurveChangeCursor = bCurve.GetComponent<BGCcCursorChangeLinear>();

        for (int i = 0; i < bCurve.Points.Length; i++)
        {
            //transfer curve to local from global
            bCurve.Points[i].PositionLocal = transform.position + bCurve.Points[i].PositionLocal;
        }

        //get translate component of bump curve
        bCurve.GetComponent<BGCcCursorObjectTranslate>().ObjectToManipulate = transform;

        //get events from curve change component
        bumpCurveChangeCursor.PointReached += BumpCurveEvents;

        //change speed of bump curve
        bumpCurveChangeCursor.Speed = bumpCurveSpeed;
    }

    //bump curve events
    private void BumpCurveEvents(object sender, EventArgs e)
    {
        //count events
        bumpCurvePointCounter++;
        // Only the first point event is handled; the bump then ends, the curve is destroyed and
        // the counter resets.
        if (bumpCurvePointCounter == 1)
        {
            //resetting player rotation to 0
            player.transform.rotation = Quaternion.Euler(0, 0, 0);
            // Rotation and velocity are zeroed first, so the tilt and downward push start from a
            // known state.
            player.ChangeRotation(-75f, 1);

            //resetting player velocity to 0
            player.GetComponent<Rigidbody2D>().velocity=Vector3.zero;
            player.ChangeVertVelocity(-3 ,0.5f);

            //destroy curve and reseting counter
            Destroy(bumpCurveObject);
            bumpCurvePointCounter = 0;
        }
    }
    #endregion

    #region additional
    private void OnEnable()
    {
        //init messenger to count curves
        Messenger.AddListener("continuePressed", Continue);
        // The subscriptions are paired with OnDisable so a disabled controller does not react to
        // continue messages.
        Messenger.AddListener("continueNotPressed", NotContinue);
    }

    private void OnDisable()
    {
        //init messenger to count curves
        Messenger.RemoveListener("continuePressed", Continue);
        Messenger.RemoveListener("continueNotPressed", NotContinue);
    }
    #endregion
}
