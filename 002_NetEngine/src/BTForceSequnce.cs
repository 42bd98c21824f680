/*
 * Ticks its children in order, resuming each tick at the first child not yet ended, so one child
 * may span many ticks. A child ending invalid does not halt the run; it only clears this node's
 * isValid, and the node ends after every child has ended.
 */
using UnityEngine;
using System;

[Serializable]
[SLua.CustomLuaClass]
public class BTForceSequnce : BTBranch
{
    int _runIdx;

    public BTForceSequnce(string tag) : base(tag)
    {
    }

    public override void Loop(float deltaTime, object context)
    {
        if (this.childCount == 0)
            return;
        if (this.status == BTNodeStatus.End)
            return;
        if(this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;
            this.isValid = true;
            _runIdx = 0;
        }


        for (var i = _runIdx; i < this.childCount; i++)
        {
            var child = this[i] as BTNode;
            child.Loop(deltaTime, context);
            if (child.status != BTNodeStatus.End)
            {///没执行完，继续等待执行
                break;
            }
            else
            {///执行完成
                // Reset so the child starts afresh when this sequence runs again.
                child.status = BTNodeStatus.Inited;
                _runIdx++;
                if (!child.isValid)
                {
                    this.isValid = false;
                }
            }
        }
        if(this.status == BTNodeStatus.Running && _runIdx >= this.childCount)
        {
            this.status = BTNodeStatus.End;
        }
    }
}
