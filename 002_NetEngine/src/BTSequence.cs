using UnityEngine;
using System;

/// <summary>
/// Runs its children in order and stops at the first one that fails; it is valid only when every
/// child is.
/// </summary>
[Serializable]
[SLua.CustomLuaClass]
public class BTSequence : BTBranch
{
    int _runIdx;

    public BTSequence(string tag) : base(tag)
    {
    }

    public override void Loop(float deltaTime, object context)
    {
        // With no children the sequence never leaves Inited and never reaches End.
        if (this.childCount == 0)
            return;
        if (this.status == BTNodeStatus.End)
            return;
        if (this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;
            this.isValid = true;
            _runIdx = 0;
        }

        // Resumes at the child an earlier call left running. A child not yet at End ends this
        // pass.
        for (var i = _runIdx; i < this.childCount; i++)
        {
            var child = this[i] as BTNode;
            child.Loop(deltaTime, context);
            if (child.status != BTNodeStatus.End)
                break;
            child.status = BTNodeStatus.Inited;
            _runIdx++;
            if (!child.isValid)
            {
                this.isValid = false;
                this.status = BTNodeStatus.End;
                return;
            }
        }
        // Every child ended valid, so isValid stays true.
        if (this.status == BTNodeStatus.Running && _runIdx >= this.childCount)
        {
            this.status = BTNodeStatus.End;
        }
    }
}
