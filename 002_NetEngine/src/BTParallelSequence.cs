using UnityEngine;
using System;

/// <summary>
/// Loops every child each frame until all of them have ended; it is valid only when every child
/// is.
/// </summary>
[Serializable]
[SLua.CustomLuaClass]
public class BTParallelSequence : BTBranch
{
    public BTParallelSequence(string tag) : base(tag)
    {
    }

    public override void Loop(float deltaTime, object context)
    {
        if (this.childCount == 0)
            return;
        if (this.status == BTNodeStatus.End)
            return;
        if (this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;
        }

        var allEnd = true;
        for (var i = 0; i < this.childCount; i++)
        {
            var child = this[i] as BTNode;
            // A child that has ended keeps its End status, so it is not run again in this pass.
            child.Loop(deltaTime, context);
            if (child.status != BTNodeStatus.End)
                allEnd = false;
        }
        if (!allEnd)
            return;

        this.isValid = true;
        for (var i = 0; i < this.childCount; i++)
        {
            var child = this[i] as BTNode;
            if (!child.isValid)
                this.isValid = false;
            child.status = BTNodeStatus.Inited;
        }
        this.status = BTNodeStatus.End;
    }
}
