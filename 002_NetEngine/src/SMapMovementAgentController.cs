/*
 * Moves an agent that is shown at a 2D position and placed in a 3D physics world, converting
 * between them with SMapTransformUtil. It keeps _physicPosition and transform.position in step.
 * Free movement steps along dirMoving every frame. When a step is blocked, it asks the Seeker for
 * a path ahead, and OnPathComplete passes the simplified corners to onPathUpdate. Path following
 * walks the 3D points that Sync loads into buffer, one MoveNext per frame, and raises the start,
 * corner and arrival callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pathfinding;

public class SMapMovementAgentController : MonoBehaviour {

	public float speed;
	public Vector2 dir;
	public Vector2 dirMoving;
	public bool isDirMoving;
	public bool isDirMovingBlock;
	public bool isMoving;

    private Seeker _seeker;
    private Path path;

	protected RichPath rp;
	private float lastTime;
	private int currentPointIndex = 0;

	public Action OnMoveStartAction;
	public Action OnReachCornerAction;
	public Action OnTargetReachedAction;
	public Action<Vector3[]> onPathUpdate;
	public Action<Vector3> OnDirMoving;
	public bool test;

	private Vector3 lastColliderNextPoint;

	List<Vector3> buffer = new List<Vector3>();
	public float slopeRate = 0.5f;
	/// <summary>
	/// Set by MoveNext's slope test to 1 or slopeRate, and applied from the next step on.
	/// </summary>
	private float speedRate = 1;
	public float slopeSlowAngle = 10;
	public float dirViewRange = 4;
	public Action<Vector2> onDirUpdate;

	void Start () {
		PushOnMap();	
	}

    internal Seeker seeker {
		get {
			if (_seeker == null) {
				_seeker = GetComponent<Seeker>();				
                // _seeker is cached, so OnPathComplete is subscribed only once, on the first
                // access. The object needs a Seeker component.
                _seeker.pathCallback += OnPathComplete;
            }

			return _seeker;
		}
	}

    private Vector3 _physicPosition;
	/// <summary>
	/// push character on to map
	/// </summary>
	public void PushOnMap () {

		// On a raycast miss nothing changes, and _physicPosition keeps its previous value.
		if (SMapTransformUtil.RaycastWorld2DPointTo3D(transform.position, out _physicPosition)) {
			transform.position = SMapTransformUtil.ConvertWorld3DPointTo2D(_physicPosition);			
		}

	}

	public void PushOnMap (Vector3 position) {
		transform.position = position;
		PushOnMap();
	}

	/// <summary>
	/// Set when dir changes at a corner, a stop or a sync, so Update reports it to onDirUpdate
	/// once.
	/// </summary>
	bool _dirDirty = true;
	// Update is called once per frame
	void Update () {
		
		if (isDirMoving) {

			// Free movement cancels a path in progress, unless that path was requested because the
			// free step was blocked.
			if (isMoving && !isDirMovingBlock) {
				buffer.Clear();
				currentPointIndex = 0;
				isMoving = false;
			}

			// One frame's step of speed * smoothDeltaTime along dirMoving, taken on the 3D ground
			// plane and converted back to 2D for the raycast.
			Vector3 targetPoint = SMapTransformUtil.ConvertWorld2DPointTo3D(transform.position) + new Vector3(dirMoving.x, 0, dirMoving.y).normalized * Time.smoothDeltaTime * speed;
			var targetPoint2d = SMapTransformUtil.ConvertWorld3DPointTo2D(targetPoint);

			Vector3 nextPosition;
			// A hit moves the agent and returns, which skips path following, the dir callback and
			// arrival handling for this frame.
			if (SMapTransformUtil.RaycastWorld2DPointTo3DForNoBlur(targetPoint2d, out nextPosition))
			{
				_physicPosition = nextPosition;
				transform.position = SMapTransformUtil.ConvertWorld3DPointTo2D(_physicPosition);

				if(OnDirMoving != null){
					OnDirMoving(dirMoving);
				}

				isDirMovingBlock = false;
				return;
			}

			// Blocked: it requests a path to a point dirViewRange units ahead. The block flag
			// stops the next frame from dropping that path.
			targetPoint = SMapTransformUtil.ConvertWorld2DPointTo3D(transform.position) + new Vector3(dirMoving.x, 0, dirMoving.y).normalized * dirViewRange;
			targetPoint2d = SMapTransformUtil.ConvertWorld3DPointTo2D(targetPoint);
			MoveTo(targetPoint2d);
			isDirMovingBlock = true;
		}

		bool arrive = false;
		if (isMoving) {
			arrive = MoveNext(Time.smoothDeltaTime);	
		}

		if (_dirDirty) {
			if (onDirUpdate != null) {
				onDirUpdate.Invoke (dir);
			}
			_dirDirty = false;
		}
		if (arrive) {
			OnTargetReached ();
			isDirMoving = false;
		}

		if (test) {
			Debug.LogError(SMapTransformUtil.ConvertWorld3DPointTo2D(new Vector3(10,0,0)));
			test = false;
		}
	}

	public void OnPathComplete (Path p) {
		// Claims first and releases on error, so only the stored path stays claimed; the previous
		// path is released when it is replaced.
		p.Claim (this);
		if (p.error) {
			p.Release (this);
			return;
		}

		if (path != null)		
			path.Release (this);
		path = p;

		if (rp == null) {
			rp = new RichPath();
		}

		// The funnel runs from the current position and turns the raw path into corners, at most
		// as many as the raw path has points. buffer is not filled here.
		rp.Initialize (seeker, p, true, RichFunnel.FunnelSimplification.Iterative);

		List<Vector3> simplified = new List<Vector3>();

		RichPart part = rp.GetCurrentPart();
		bool stop, lastCorner;
		((RichFunnel)part).Update(SMapTransformUtil.ConvertWorld2DPointTo3D(transform.position), simplified, p.vectorPath.Count, out lastCorner, out stop);

		if (onPathUpdate != null) {
			onPathUpdate(simplified.ToArray());
		}		
	}

	void OnDrawGizmos () {
		Vector3 lasPoint = Vector3.zero;
		if (path != null) {

			foreach (var point in path.vectorPath) {

				var drawPoint = SMapTransformUtil.ConvertWorld3DPointTo2D(point);
				drawPoint.z = 0;

				// Vector3.zero stands for no previous point, so no line starts from the first
				// point or from a point that lands exactly on the origin.
				if (lasPoint != Vector3.zero) {
					Debug.DrawLine(drawPoint, lasPoint, Color.white);
				}
			
				lasPoint = drawPoint;
			}
		}

		foreach (var bufferP in buffer) {
			var position = SMapTransformUtil.ConvertWorld3DPointTo2D(bufferP);
			Debug.DrawLine(position + new Vector3(0, 0, 173) + new Vector3(0, 0, 0), position + new Vector3(0, 0, 173) + new Vector3(0, 0.5f, 0), Color.yellow);
			Debug.DrawLine(position + new Vector3(0, 0, 173) + new Vector3(0, 0.5f, 0), position + new Vector3(0, 0, 173) + new Vector3(0.5f, 0.5f, 0), Color.yellow);
			Debug.DrawLine(position + new Vector3(0, 0, 173) + new Vector3(0.5f, 0.5f, 0), position + new Vector3(0, 0, 173) + new Vector3(0.5f, 0, 0), Color.yellow);
			Debug.DrawLine(position + new Vector3(0, 0, 173) + new Vector3(0.5f, 0, 0), position + new Vector3(0, 0, 173) + new Vector3(0, 0, 0), Color.yellow);
		}

		Debug.DrawRay(transform.position, new Vector3(dir.x, dir.y, 0) * 10);
	}

	protected virtual void OnTargetReached () {
		if (OnTargetReachedAction != null) {
			OnTargetReachedAction();
		}
	}

	public bool MoveTo (Vector2 target) {

		if (!SMapGenerater.Instance.gameObject.activeInHierarchy) {
			Debug.LogWarning("MoveTo can only be called when map is visible");
			return false;
		}

		// The result comes later through OnPathComplete. The method returns true even when the
		// target raycast misses and no path is started.
		lastTime = Time.timeSinceLevelLoad;

		Vector3 startPoint = SMapTransformUtil.ConvertWorld2DPointTo3D(transform.position);
		Vector3 targetPoint;

		if (SMapTransformUtil.RaycastWorld2DPointTo3D(target, out targetPoint)) {
			seeker.StartPath (startPoint, targetPoint);
		}

		return true;
	}

	public void DirMove (Vector2 dirMoving) {
		// A zero vector ends free movement but keeps the last dirMoving.
		if (dirMoving.sqrMagnitude <= 0) {
			isDirMoving = false;
		} else {
			isDirMoving = true;
			this.dirMoving = dirMoving;
		}
	}

	public Vector3 physicPosition {
		get {
			return _physicPosition;
		} 
	}

	/// <summary>
	/// optimize on moving update path
	/// </summary>
	/// <returns><c>true</c>, if next was moved, <c>false</c> otherwise.</returns>
	bool MoveNext (float deltaTime) {
		if (buffer.Count == 0) {
			isMoving = false;
			return false;
		}

		bool arrive = false;

		Vector3 targetPoint = buffer[currentPointIndex];

		//calc forward space
		Vector3 forward = (targetPoint - _physicPosition).normalized * speed * deltaTime * speedRate + _physicPosition;

		//check if target physic correct
		Vector3 nextPoint;
		if (SMapTransformUtil.RaycastWorld2DPointTo3D(SMapTransformUtil.ConvertWorld3DPointTo2D(forward), out nextPoint)) {

			//clac dir angle
			var dirFoot = nextPoint - lastColliderNextPoint;
			var dirFlatFoot = new Vector3(dirFoot.x, 0, dirFoot.z);

			// Compares the step between two ground hits with its flat projection. For example,
			// rising 0.2 over 0.5 gives about 21.8 degrees, which is above the default 10, so the
			// speed becomes slopeRate, 0.5.
			if (Vector3.Angle(dirFoot, dirFlatFoot) > slopeSlowAngle) {
				speedRate = slopeRate;
			}else {
				speedRate = 1;
			}

			lastColliderNextPoint = nextPoint;
		}

		var dirPoint = SMapTransformUtil.ConvertWorld3DPointTo2D(targetPoint) - SMapTransformUtil.ConvertWorld3DPointTo2D(physicPosition);
		// Takes x and z of the difference between the two converted 2D points.
		dir = new Vector2(dirPoint.x, dirPoint.z).normalized;

		if (!isMoving) {

			isMoving = true;
			if (OnMoveStartAction != null) {
				OnMoveStartAction();
			}
		}

		// Snaps when the corner is closer than one step. With speed 4, rate 1 and dt 0.02, the
		// step is 0.08; a corner 0.05 away leaves 0.02 - 0.05/4 = 0.0075 s.
		if ((targetPoint - _physicPosition).magnitude < speed * deltaTime * speedRate) {


			if (currentPointIndex < buffer.Count - 1) {


				currentPointIndex += 1;
				var startTime = deltaTime - (targetPoint - _physicPosition).magnitude / (speed * speedRate);
				dirPoint = SMapTransformUtil.ConvertWorld3DPointTo2D(buffer[currentPointIndex]) - SMapTransformUtil.ConvertWorld3DPointTo2D(targetPoint);
				dir = new Vector2(dirPoint.x, dirPoint.z).normalized;
				if (OnReachCornerAction != null) {
					OnReachCornerAction();
				}
				_dirDirty = true;
				_physicPosition = targetPoint;
				// Recurses with the leftover time, so several short segments can be passed in one
				// frame. The depth is bounded by the points left in buffer.
				return MoveNext (startTime);
			}

			// At the last point the agent lands exactly on it and the path is cleared.
			forward = targetPoint;
			buffer.Clear();
			currentPointIndex = 0;
			arrive = true;
			isMoving = false;
		}

		_physicPosition = forward;
		transform.position = SMapTransformUtil.ConvertWorld3DPointTo2D(_physicPosition);

		return arrive;
	}

	public void Stop () {
		// Does nothing when not moving, so dir is not marked for reporting again.
		if (!isMoving) return;
		_dirDirty = true;
		isMoving = false;
		buffer.Clear();
	}

	public void Sync (Vector3[] path, Vector3 pixelPosition, int currentPointIndex, float speed, float delayTime) {
		Vector3 physicalPsotion = SMapTransformUtil.ConvertWorld2DPointTo3D(pixelPosition);		
		// A null path is treated as empty. An empty path sets the index to 0 and keeps the speed,
		// and MoveNext returns at once without moving.
		if (path == null) {
			path = new Vector3[]{};
		}
		if (path.Length == 0) {
			currentPointIndex = 0;
			isMoving = false;
		} else {
			this.speed = speed;
		}

		bool lastMoveState;
		lastMoveState = isMoving;
		buffer = new List<Vector3>(path);
		// currentPointIndex must be a valid index into path, because MoveNext reads buffer at that
		// index.
		this.currentPointIndex = currentPointIndex;
		// Advances along the new path by delayTime seconds in a single call.
		var arrive = MoveNext(delayTime);

		if (lastMoveState && OnReachCornerAction != null) {
			OnReachCornerAction();
		}

		if (arrive) {
			OnTargetReached();
		}

		_dirDirty = true;
	}

	void OnDestroy () {
		OnMoveStartAction = null;
		OnReachCornerAction = null;
		OnTargetReachedAction = null;
		onDirUpdate = null;
		onPathUpdate = null;
	}

}
