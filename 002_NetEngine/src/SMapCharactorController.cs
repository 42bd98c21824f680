/*
 * Drives a skeleton-animated character from mouse input and from its movement agent's events.
 * Releasing the left button sends the clicked world point to agent.MoveTo. Holding the right
 * button steers with agent.DirMove, using the screen drag from the press point. Agent events
 * recompute the facing angle in angel, which chooses the horizontal flip and the front or back
 * animation. Handlers attach in OnEnable and detach in OnDisable, so agent must be set before the
 * component is enabled.
 */
using UnityEngine;

public class SMapCharactorController : MonoBehaviour {

	public SkeletonAnimation skeletonAnimation;
    public SMapMovementAgentController agent;
    /// <summary>
    /// Screen position where the right button went down; it is null while no drag is active.
    /// </summary>
    private Vector3? lastp;
    /// <summary>
    /// Facing angle in degrees from 0 to 360, with 90 pointing down the screen and 270 pointing up.
    /// </summary>
    private float angel = 0;
    void OnEnable()
    {
        agent.OnMoveStartAction += OnMoveStart;
        agent.OnTargetReachedAction += OnTargetReached;
        agent.OnReachCornerAction += OnReachCorner;
        agent.onPathUpdate += OnPathUpdate;
    }

    void OnDisable()
    {
        agent.OnMoveStartAction -= OnMoveStart;
        agent.OnTargetReachedAction -= OnTargetReached;
        agent.OnReachCornerAction -= OnReachCorner;
        agent.onPathUpdate -= OnPathUpdate;
    }

    // Use this for initialization
    void Start () {
        skeletonAnimation.Play("Idle_F", true, 1.0f, 0);
    }

    /// <summary>
    /// Passes each new path back to agent.Sync with the character's current position and
    /// agent.speed.
    /// </summary>
    void OnPathUpdate(Vector3[] path)
    {
        agent.Sync(path, transform.position, 0, agent.speed, 0);
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 point = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            agent.MoveTo(point);
        }

        if (Input.GetMouseButtonDown(1))
        {
            lastp = Input.mousePosition;
        }
        if (Input.GetMouseButton(1) && lastp!=null)
        {
            // The drag is in screen pixels. Converting both the drag and the origin to 3D and
            // subtracting gives a ground-plane (x,z) direction for DirMove.
            var dir = new Vector2((Input.mousePosition - lastp.Value).x, (Input.mousePosition - lastp.Value).y);
            var dir3D= SMapTransformUtil.ConvertWorld2DPointTo3D(new Vector3(dir.x, dir.y, 0)) - SMapTransformUtil.ConvertWorld2DPointTo3D(Vector3.zero);
            agent.DirMove(new Vector2(dir3D.x,dir3D.z));
            // Quaternion.Angle gives 0 to 180 from the right direction, and an upward drag is
            // mirrored to 360 minus that angle. Example: dir (0,1) gives 90 and then 270, which is
            // not flipped and plays the back animation. Example: dir (-1,-1) stays 135, which is
            // flipped and plays the front animation.
            float angle = Quaternion.Angle(Quaternion.FromToRotation(dir, Vector3.right), Quaternion.identity);
            if (dir.y > 0)
            {
                angle = 360 - angle;
            }
            if (angle>90 && angle < 270)
            {
                skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                skeletonAnimation.transform.localScale = new Vector3(1, 1, 1);
            }
            // Angles from 205 to 335 point up the screen and use the back animations; all other
            // angles use the front ones.
            if (angle < 205 || angle > 335)
            {
                skeletonAnimation.Play("Movement_F", true, 1.0f, 0);
            }
            else
            {
                skeletonAnimation.Play("Movement_B", true, 1.0f, 0);
            }
        }
        else
        {
            // With no right-button drag, DirMove receives zero every frame.
            agent.DirMove(new Vector2(0, 0));
        }
        if (Input.GetMouseButtonUp(1))
        {
            // The idle facing here is chosen from angel, which is set by the last agent event, not
            // from the drag's local angle.
            if (angel < 205 || angel > 335)
            {
                skeletonAnimation.Play("Idle_F", true, 1.0f, 0);
            }
            else
            {
                skeletonAnimation.Play("Idle_B", true, 1.0f, 0);
            }
            lastp = null;
        }
    }

    /// <summary>
    /// Applies the same angle and flip rule as the drag, but to agent.dir, and stores the result in
    /// angel for the handlers that follow.
    /// </summary>
    void UpdateDir()
    {        
        angel = Quaternion.Angle(Quaternion.FromToRotation(agent.dir, Vector3.right), Quaternion.identity);
        if (agent.dir.y > 0)
        {
            angel = 360 - angel;
        }
        if (angel > 90 && angel < 270)
        {
            skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            skeletonAnimation.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void OnMoveStart()
    {
        UpdateDir();
        if (angel < 205 || angel > 335)
        {
            skeletonAnimation.Play("Movement_F", true, 1.0f, 0);
        }
        else
        {
            skeletonAnimation.Play("Movement_B", true, 1.0f, 0);
        }
    }

    public void OnReachCorner()
    {
        UpdateDir();
        if (angel < 205 || angel > 335)
        {
            skeletonAnimation.Play("Movement_F", true, 1.0f, 0);
        }
        else
        {
            skeletonAnimation.Play("Movement_B", true, 1.0f, 0);
        }
    }

    public void OnTargetReached()
    {
        UpdateDir();
        if (angel < 205 || angel > 335)
        {
            skeletonAnimation.Play("Idle_F", true, 1.0f, 0);
        }
        else
        {
            skeletonAnimation.Play("Idle_B", true, 1.0f, 0);
        }
    }
}
