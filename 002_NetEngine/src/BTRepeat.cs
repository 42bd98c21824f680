using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Runs its children in order, over and over, until Stop ends it. A new loop starts once every
/// child has ended and loopTime seconds have passed since the last one started; onRepeatLoop
/// fires as each loop starts.
/// </summary>
[Serializable]
[SLua.CustomLuaClass]
public class BTRepeat : BTBranch
{
    public Action<BTRepeat, object> onRepeatLoop;
    public float loopTime;

    int _runIdx;
    float _loopElapsed;

    public BTRepeat(string tag) : base(tag)
    {
    }

    public override void Loop(float deltaTime, object context)
    {
        if (this.status == BTNodeStatus.End)
            return;
        if (this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;
            this.isValid = true;
            _runIdx = this.childCount;
            _loopElapsed = loopTime;
        }
        else
        {
            _loopElapsed += deltaTime;
        }

        if (_runIdx >= this.childCount && _loopElapsed >= loopTime)
        {
            _runIdx = 0;
            _loopElapsed = 0;
            if (onRepeatLoop != null)
                onRepeatLoop(this, context);
        }

        // Stop may be called by onRepeatLoop or by a child, which ends the pass at once.
        for (var i = _runIdx; i < this.childCount && this.status == BTNodeStatus.Running; i++)
        {
            var child = this[i] as BTNode;
            child.Loop(deltaTime, context);
            if (child.status != BTNodeStatus.End)
                break;
            child.status = BTNodeStatus.Inited;
            _runIdx++;
        }
    }

    public void Stop(bool valid)
    {
        isRuning = false;
        isValid = valid;
        status = BTNodeStatus.End;
    }

    public override JsonData ToJsonData()
    {
        JsonData data = base.ToJsonData();
        // Through decimal the float keeps its own digits: 0.1, not 0.100000001490116.
        data["loopTime"] = (double)(decimal)this.loopTime;
        return data;
    }

    public override void ParseFrom(JsonData data)
    {
        base.ParseFrom(data);
        JsonData time = data["loopTime"];
        this.loopTime = time.IsDouble ? (float)(double)time : (int)time;
    }
}
