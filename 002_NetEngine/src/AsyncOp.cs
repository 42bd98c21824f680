/*
 * A yield instruction that makes a coroutine wait until completed is set true; that assignment
 * also fires onCompleted once.
 */
using System;
using SLua;
using UnityEngine;

[CustomLuaClass]
public class AsyncOp : CustomYieldInstruction
{
    bool _completed = false;
    public Action onCompleted;
    public object value { get; set; }

    public override bool keepWaiting {
        get {
            return !_completed;
        }
    }

    public bool completed {
        get {
            return _completed;
        }
        set {
            _completed = value;
            if (value && onCompleted != null) {
                onCompleted();
                // The callback is cleared so that a later true assignment does not fire it a
                // second time.
                onCompleted = null;
            }  
        }
    }
}
