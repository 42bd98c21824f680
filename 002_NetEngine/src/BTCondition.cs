/*
 * Behaviour-tree condition node that starts its check once, on the tick after Inited, by calling
 * onCheck, and logs any exception the check throws.
 */
using LitJson;
using UnityEngine;
using System;

[SLua.CustomLuaClass]
public class BTCondition : BTNode
{
    public Action<BTCondition,object> onCheck;

    public BTCondition(string tag) :base(tag)
    {

    }

    public override void Loop(float deltaTime,object context)
    {
        if (this.status == BTNodeStatus.Inited)
        {
            this.status = BTNodeStatus.Running;

            try
            {
                this.onCheck(this,context);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Records the check result and ends the node; until this is called, Loop leaves the node
    /// Running.
    /// </summary>
    public void Verify(bool valid)
    {
        isRuning = false;
        this.isValid = valid;
        this.status = BTNodeStatus.End;
    }

}
