using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a round: aim in Wait, fire queued pongs one by one in CanLaunch, then in Launched wait
/// for all to land and call them back.
/// </summary>
public class PongScript : MonoBehaviour
{
    public static PongScript Instance { get; set; }

    public Transform ThisTrans;
    public LineRenderer Line;
    public GameObject PongPrefab;
    public GameObject SparksPrefab;

    private float _LaunchDelay;
    public delegate void LaunchDelegate();

    public State ActiveState;
    public enum State { Wait, CanLaunch, Launched }
    public LayerMask layers;
    private Collider _hitObject;

    /// <summary>
    /// A pong sits in at most one of the first three lists. SinglePong moves itself between them.
    /// </summary>
    public List<SinglePong> WaitPongs = new List<SinglePong>();
    public List<SinglePong> LaunchedPongs = new List<SinglePong>();
    public List<SinglePong> WaitForReturnPongs = new List<SinglePong>();
    public List<SinglePong> DublicatePongs = new List<SinglePong>();

    public Vector3 TargetDirection = Vector3.zero;
    public float TargetStrength = 80;

    public Dictionary<string, List<GameObject>> DisableSparcs = new Dictionary<string, List<GameObject>>();

    public float LaunchDelay = 0.5f;
    public float ReturnPongsDelay = 0.5f;
    private float _ReturnPongsDelay = 0.5f;

    public List<LaunchDelegate> LaunchDelegatesList = new List<LaunchDelegate>();

    // The number of segments used for the bounce:
    public int segmentCount = 20;

    // Fire strength and segment scale of the predicted path:
    public float fireStrength = 500f;
    public float segmentScale = 1f;

	// Use this for initialization
	void Awake () 
    {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // WaitPongs shrinks as each Launch moves a pong out. A false return leaves the timer at or
        // below zero, so it retries next frame.
        if(ActiveState == State.CanLaunch)
        {
            if (WaitPongs.Count != 0)
            {
                _LaunchDelay -= Time.deltaTime;
                if (_LaunchDelay <= 0)
                {
                    if (WaitPongs[0].Launch())
                        _LaunchDelay = LaunchDelay;
                }
            }
            else
            {
                // Zeroing the timer makes the first pong of the next volley fire at once. The
                // cleared target blocks Launch until a new drag.
                _LaunchDelay = 0;
                _ReturnPongsDelay = ReturnPongsDelay;
                ActiveState = State.Launched;
                TargetDirection = Vector3.zero;
            }
        }
        else if(ActiveState == State.Launched)
        {
            // The return delay only runs once nothing is in flight. A pong added in Launched state
            // holds the round open until it lands.
            if (LaunchedPongs.Count == 0)
            {
                _ReturnPongsDelay -= Time.deltaTime;
                if (_ReturnPongsDelay < 0)
                {
                    // ReturnPong only sets a flag, so these lists do not change while being
                    // walked.
                    for (int i = 0; i < WaitForReturnPongs.Count; i++)
                    {
                        WaitForReturnPongs[i].ReturnPong();
                    }

                    for (int i = 0; i < DublicatePongs.Count; i++)
                    {
                        DublicatePongs[i].ReturnPong();
                    }

                    Time.timeScale = 1;
                    ActiveState = State.Wait;
                }
            }
        }
    }

    void FixedUpdate()
    {
        simulatePath();
    }

    void Start()
    {
        AddNewPong();

    }

    // Calculates the drag to launch the sling shot:
    public void DrawLine(Vector3 BeginPoint, Vector3 DragPoint)
    {
        // Aiming is ignored while a volley is running.
        if (ActiveState != State.Wait)
            return;

        Vector3 dir = (BeginPoint - DragPoint);
        float distance = Vector3.Distance(DragPoint, BeginPoint);

        // Drags under 2 units cancel the aim. Longer ones are capped at 10 for scale and strength.
        if (distance < 2.0f)
        {
            ClearLine();
            TargetDirection = Vector3.zero;
            return;
        }

        if (distance > 10)
            distance = 10;

        // The final target:
        Vector3 target = (dir) + dir.normalized * (distance * 1000);
        // With a drag of length 5 the vector is 5 + 5000 = 5005 long. The cap does not apply to
        // dir itself.
        TargetDirection = target;

        // Example: a distance of 7 gives segmentScale 1 and fireStrength 2205. At 10 they are
        // about 1.43 and 3150.
        segmentScale = distance / 7;
        fireStrength = distance * 315;
    }

    // Removes the current player path
    public void ClearLine()
    {
        // Removes the line:
        if (Line.positionCount > 0)
            Line.positionCount = 0;
    }

    // Launches the player:
    public void Launch()
    {
        if (ActiveState != State.Wait)
            return;

        // If the player has a target:
        if (TargetDirection == Vector3.zero)
            return;

        ActiveState = State.CanLaunch;

        // Null entries are skipped, so callers can leave empty slots.
        for (int i = 0; i < LaunchDelegatesList.Count; i++)
        {
            if (LaunchDelegatesList[i] == null)
                continue;

            LaunchDelegatesList[i].Invoke();
        }
        
    }

    public void AddNewPong(bool grav = false)
    {
        AddNewPong(grav, ThisTrans.position);
    }

    public void AddNewPong(bool grav, Vector3 pos)
    {
        // Pongs added by grav calls fall at gravity 5 as triggers, so OnTriggerEnter2D handles
        // their landing.
        GameObject obj = Instantiate(PongPrefab, pos, transform.rotation);

        var script = obj.GetComponent<SinglePong>();

        if(grav)
        {
            script.Rigid.gravityScale = 5;
            script.Collider.isTrigger = true;
        }

        // The list depends on the state. During CanLaunch a new pong waits for the round's return,
        // during Launched it counts as in flight, otherwise it joins the queue.
        if (ActiveState == State.CanLaunch)
            WaitForReturnPongs.Add(obj.GetComponent<SinglePong>());
        else if (ActiveState == State.Launched)
            LaunchedPongs.Add(obj.GetComponent<SinglePong>());
        else
            WaitPongs.Add(obj.GetComponent<SinglePong>());

    }

    public void MovePongObject(Vector3 pos)
    {
        // The launcher moves only along x. Its height is fixed at -28.45.
        pos.Set(pos.x, -28.45f, pos.z);
        ThisTrans.position = pos;

        if (pos.x > 20)
            pos.Set(pos.x - 4, pos.y + 5, pos.z);

        if (pos.x < -20)
            pos.Set(pos.x + 3, pos.y + 5, pos.z);
    }

    public Collider hitObject
    {
        get { return _hitObject; }
    }

    private void simulatePath()
    {
        // The preview is drawn only while aiming, with a queued pong and a non-zero target.
        // Otherwise the line is cleared.
        if(ActiveState != State.Wait)
        {
            Line.positionCount = 0;
            return;
        }

        if (WaitPongs.Count == 0)
        {
            Line.positionCount = 0;
            return;
        }

        if (TargetDirection == Vector3.zero)
        {
            Line.positionCount = 0;
            return;
        }

        Vector3[] segments = new Vector3[segmentCount];

        // The first line point is wherever the player's cannon, etc is:
        segments[0] = WaitPongs[0].SpriteTrans.position;

        // The initial velocity:
        Vector3 segVelocity = WaitPongs[0].SpriteTrans.up * fireStrength * Time.deltaTime;

        // hitObject reflects only the latest simulation.
        _hitObject = null;

        // Go through each segment and calculate its position:
        for (int i = 1; i < segmentCount; i++)
        {
            // Time it takes to traverse one segment of length segScale (careful if velocity is zero)
            float segTime = (segVelocity.sqrMagnitude != 0) ? segmentScale / segVelocity.magnitude : 0;

            // Add velocity from gravity for this segment's timestep
            segVelocity = segVelocity + Physics.gravity * segTime;

            // Each segment is about segmentScale long, since segTime = segmentScale / speed. A hit
            // shortens it to the hit distance and reflects the velocity off the surface normal.
            RaycastHit hit;
            // Check to see if we're going to hit a physics object
            if (Physics.Raycast(segments[i - 1], segVelocity, out hit, segmentScale))
            {
                _hitObject = hit.collider;

                // set next position to the position where we hit the physics object:
                segments[i] = segments[i - 1] + segVelocity.normalized * hit.distance;

                // correct ending velocity, since we didn't actually travel an entire segment
                segVelocity -= Physics.gravity * (segmentScale - hit.distance) / segVelocity.magnitude;

                // flip the velocity to simulate a bounce
                segVelocity = Vector3.Reflect(segVelocity, hit.normal);
            }
            else
            {
                // If our raycast hit no objects, then set the next position to the last one plus v*t
                segments[i] = segments[i - 1] + segVelocity * segTime;
            }
        }

        Line.positionCount = segmentCount;

        // go through each point and set it to the lineRenderer:
        for (int i = 0; i < segmentCount; i++)
        {
            Line.SetPosition(i, segments[i]);
        }
    }
}
