using System;
using System.Collections;
using UnityEngine;
using TreeDesign;
using LitJson;

/// <summary>
/// Base of every behaviour tree node. A node is saved as a JSON object whose "type" names its
/// class, so Parse can build the same node type back.
/// </summary>
[SLua.CustomLuaClass]
public class BTNode : TreeNode, IBTNode
{
    public string tag = string.Empty;

    public BTNode()
    {
    }

    public BTNode(string tag)
    {
        this.tag = tag;
    }

    public string typeName { get { return this.GetType().Name; } }

    public BTNodeStatus status { get; set; }

    public bool isRuning { get; set; }

    public bool isValid { get; set; }

    public virtual void Loop(float deltaTime, object context)
    {

    }

    /// <summary>
    /// Loops the node once a frame until it ends or isRuning is cleared.
    /// </summary>
    public IEnumerator OnRun(object context)
    {
        isRuning = true;
        while (isRuning)
        {
            Loop(Time.deltaTime, context);
            if (status == BTNodeStatus.End)
            {
                isRuning = false;
                break;
            }
            yield return null;
        }
    }

    public virtual JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        data["type"] = this.typeName;
        data["tag"] = this.tag;
        return data;
    }

    public virtual void ParseFrom(JsonData data)
    {
        this.tag = (string)data["tag"];
    }

    /// <summary>
    /// Builds the node class that "type" names, through its (string tag) constructor, and lets it
    /// read the rest.
    /// </summary>
    public static BTNode Parse(JsonData data)
    {
        Type type = Type.GetType((string)data["type"]);
        BTNode node = Activator.CreateInstance(type, (string)data["tag"]) as BTNode;
        node.ParseFrom(data);
        return node;
    }
}
