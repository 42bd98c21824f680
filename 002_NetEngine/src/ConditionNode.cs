/*
 * A leaf in the condition tree: it holds a function name and a description and is written to and
 * read from JSON. The constructor sets its child cap to zero.
 */
using LitJson;
using Serialization;
using TreeDesign;
using UnityEngine;

public class ConditionNode : TreeNode, IJsonSerializable
{
    public string funcName = string.Empty;
    public string description = string.Empty;
    public ConditionNode()
    {
        maxChildrenLimit = 0;
    }

    public JsonData ToJsonData()
    {
        var data = new JsonData();
        data["type"] = "ConditionNode";
        data["func"] = this.funcName;
        data["des"] = this.description;
        return data;

    }

    public void Parse(JsonData data)
    {
        // Parse reads only "func" and "des". ToJsonData also writes "type", which the parent uses
        // to choose this class.
        funcName = (string)data["func"];
        description = (string)data["des"];
    }
}
