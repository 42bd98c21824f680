/// <summary>
/// Groups optional callbacks for the stages of a scene jump, each receiving the SceneJumpOp being
/// processed. Each Invoke method calls its delegate only when one is assigned, so an unset stage is
/// skipped instead of throwing.
/// </summary>
public class SceneConfig
{
	/// <summary>
	/// These are public fields, not events, so any holder can assign, replace or clear a handler
	/// with = as well as add one with +=.
	/// </summary>
	public System.Action<SceneJumpOp> onPreSceneJump;
	public System.Action<SceneJumpOp> onSceneJumped;

	public System.Action<SceneJumpOp> onSceneLeave;
	public System.Action<SceneJumpOp> onPreSceneLeave;
	public System.Action<SceneJumpOp> onPreFreeRes;

	public System.Action<SceneJumpOp> onProgressUpdate;
	public System.Action<SceneJumpOp> onSceneDisable;
	public System.Action<SceneJumpOp> onSceneEnable;

	/// <summary>
	/// A multicast delegate runs all of its handlers in the order they were added, and an exception
	/// in one stops the rest.
	/// </summary>
	public void InvokeLeave(SceneJumpOp op)
	{
		if (onSceneLeave != null)
			onSceneLeave(op);
	}

	public void InvokePreFreeRes(SceneJumpOp op)
	{
		if (onPreFreeRes != null)
			onPreFreeRes(op);
	}

	public void InvokePreJump(SceneJumpOp op)
	{
		if (onPreSceneJump != null)
			onPreSceneJump(op);
	}

	public void InvokeJumped(SceneJumpOp op)
	{
		if (onSceneJumped != null)
			onSceneJumped(op);
	}

	public void InvokePreLeave(SceneJumpOp op)
	{
		if (onPreSceneLeave != null)
			onPreSceneLeave(op);
	}

	public void InvokeProgressUpdate(SceneJumpOp op)
	{
		if (onProgressUpdate != null)
			onProgressUpdate(op);
	}

	public void InvokeDisable(SceneJumpOp op)
	{
		if (onSceneDisable != null)
			onSceneDisable(op);
	}

	public void InvokeEnable(SceneJumpOp op)
	{
		if (onSceneEnable != null)
			onSceneEnable(op);
	}

}
