/*
 * Handle shared by the callbacks of one transition: it carries the from and to names and the
 * progress, and as a yield instruction it pauses the coroutine between Wait and Pulse or Cancel.
 */
using UnityEngine;

/// <summary>
/// 场景跳转操作类
/// </summary>
public class SceneJumpOp : CustomYieldInstruction
{

    bool _isWaiting;
    bool _isCanceled;
    string _from;
    string _to;

    public SceneJumpOp(string from,string to)
    {
        _from = from;
        _to = to;
    }

    public float progress
    {
        get;
        set;
    }

    public override bool keepWaiting
    {
        get
        {
            return _isWaiting;
        }
    }

    public string from
    {
        get
        {
            return _from;
        }
    }

    public string to
    {
        get
        {
            return _to;
        }
    }

    public void Wait()
    {
        _isWaiting = true;
    }

    public void Pulse()
    {
        _isWaiting = false;
    }

    public void Cancel()
    {
        _isCanceled = true;
        // Waiting is also cleared so the yield returns and the coroutine reaches its IsCanceled
        // check.
        _isWaiting = false;
    }

    public bool IsCanceled
    {
        get
        {
            return _isCanceled;
        }
    }

}
