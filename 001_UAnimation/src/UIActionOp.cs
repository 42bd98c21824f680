/*
 * A yield instruction that holds a coroutine from Wait until Pulse or Cancel is called, with
 * Cancel also setting a flag the waiter reads afterwards. ResLoadRequest adds a loaded asset and
 * an optional completion callback.
 */
using UnityEngine;

public class UIActionOp : CustomYieldInstruction
{
    private bool _waiting;
    private bool _canceled;
    public void Wait()
    {
        _waiting = true;
    }

    public void Pulse()
    {
        _waiting = false;
    }

    public override bool keepWaiting => _waiting;

    public void Cancel()
    {
        _canceled = true;
        _waiting = false;
    }

    public bool isCanceled => _canceled;
}

public class ResLoadRequest : UIActionOp
{
    private Object _asset;

    public Object asset
    {
        get => _asset;
        set { _asset = value; }
    }

    public System.Action onCompleted = null;


    public void InvokeOnCompleted()
    {
        if (onCompleted != null)
            onCompleted();
    }
}
