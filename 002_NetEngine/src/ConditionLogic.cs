/*
 * Defines the AND, OR and NOT branch nodes of a condition tree whose leaves are ConditionNode
 * objects. Both node types write themselves to LitJson data and read themselves back from it. A
 * "type" field chooses which class Parse builds for each child, and the nodes are rebuilt one
 * level at a time.
 */
using LitJson;
using System;
using Serialization;
using TreeDesign;

public class ConditionLogic : TreeNode, IJsonSerializable
{
    private OP _op;
    public string tag = string.Empty;
    public string description = string.Empty;

    public ConditionLogic()
    {
    }

    public enum OP
    {
        AND,
        OR,
        NOT
    }

    public OP op
    {
        get
        {
            return _op;
        }
        set
        {
            // Setting op also sets the child cap. NOT gets one child, AND and OR get -1, and a
            // ConditionNode leaf sets 0 for itself.
            _op = value;
            //AND逻辑可以有多个子逻辑节 点
            if (value == OP.NOT)
            {
                this.maxChildrenLimit = 1;
            }
            else
            {
                this.maxChildrenLimit = -1;
            }
        }
    }

    public JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        data["type"] = "ConditionLogic";
        data["op"] = this.op.ToString();

        var js = new JsonData();
        // The array type is set explicitly so that a node with no children still writes "children"
        // as a JSON array.
        js.SetJsonType(JsonType.Array);

        for (int i = 0; i < this.childCount; i++)
        {
            // Every child must implement IJsonSerializable. Otherwise the cast gives null and the
            // ToJsonData call throws.
            js.Add((this.GetChild(i) as IJsonSerializable).ToJsonData());
        }

        data["children"] = js;
        data["des"] = this.description;
        data["tag"] = this.tag;
        return data;
    }

    public void Parse(JsonData data)
    {
        // An op string other than the three names leaves op unchanged, which for a new node is the
        // default AND.
        var op = (string)data["op"];

        // op is set before any child is added, so the child cap for NOT is already in place when
        // AddChild runs.
        if (op == "AND")
        {
            this.op = OP.AND;
        }
        else if (op == "OR")
        {
            this.op = OP.OR;
        }
        else if (op == "NOT")
        {
            this.op = OP.NOT;
        }

        var children = data["children"];

        for (int i = 0; i < children.Count; i++)
        {
            var child = children[i];

            var type = (string)child["type"];

            // A child whose type matches neither name is skipped without error. For example
            // {"type":"ConditionLogic","op":"NOT","children":[{"type":"ConditionNode","func":"f","des":"","tag":""}],"des":"","tag":""}
            // yields a NOT node with one leaf.
            if (type == "ConditionLogic")
            {
                var logic = new ConditionLogic();
                logic.Parse(child);
                this.AddChild(logic);
            }
            else if (type == "ConditionNode")
            {
                var node = new ConditionNode();
                node.Parse(child);
                this.AddChild(node);
            }
        }

        this.description = (string)data["des"];
        this.tag = (string)data["tag"];
    }
}
