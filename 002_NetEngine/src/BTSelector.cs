using UnityEngine;
using System;

/// <summary>
/// Runs its children in order and stops at the first one that succeeds; it is valid when one child
/// is.
/// </summary>
[Serializable]
[SLua.CustomLuaClass]
public class BTSelector : BTBranch
{
    int _runIdx;

    public BTSelector(string tag) : base(tag)
    {
    }

    public override void Loop(float deltaTime, object context)
    {
        // With no children the selector never leaves Inited and never reaches End.
        if (this.childCount == 0)
            return;
        if (this.status == BTNodeStatus.End)
            return;
        if (this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;
            this.isValid = false;
            _runIdx = 0;
        }

        // Resumes at the child an earlier call left running. Each finished child goes back to
        // Inited so it can run again.
        for (var i = _runIdx; i < this.childCount; i++)
        {
            var child = this[i] as BTNode;
            child.Loop(deltaTime, context);
            if (child.status != BTNodeStatus.End)
                break;
            child.status = BTNodeStatus.Inited;
            _runIdx++;
            if (child.isValid)
            {
                this.isValid = true;
                this.status = BTNodeStatus.End;
                return;
            }
        }
        // Every child ended invalid, so isValid stays false.
        if (this.status == BTNodeStatus.Running && _runIdx >= this.childCount)
        {
            this.status = BTNodeStatus.End;
        }
    }
}
