/*
 * Behavior-tree leaf that hands its work to the onAction callback once, then waits for that
 * callback to report completion through Verify.
 */
using System;
using UnityEngine;
using TreeDesign;
using LitJson;
using SLua;

[CustomLuaClass]
public class BTAction : BTNode
{
    public Action<BTAction,object> onAction;

    public BTAction(string tag)
        : base(tag)
    {
        
    }

    public override void Loop(float deltaTime,object context)
    {
        if (status == BTNodeStatus.Inited)
        {
            status = BTNodeStatus.Running;
            onAction(this,context);
        }
    }

    /// <summary>
    /// Ends the node; valid records whether the action succeeded.
    /// </summary>
    public void Verify(bool valid)
    {
        isRuning = false;
        isValid = valid;
        status = BTNodeStatus.End;
    }
}
