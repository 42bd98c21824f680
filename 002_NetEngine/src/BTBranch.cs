/*
 * Behavior-tree branch node that writes its subtree to JSON and rebuilds it, nesting each child's
 * data in a "children" array.
 */
using UnityEngine;
using TreeDesign;
using LitJson;
using SLua;

[CustomLuaClass]
public class BTBranch : BTNode
{
    public BTBranch(string tag)
        : base(tag)
    {
        this.maxChildrenLimit = -1;
    }

    public new TreeNode this[int index] { get { return GetChild(index); } }

    public override JsonData ToJsonData()
    {
        JsonData data = base.ToJsonData();
        JsonData ja = new JsonData();
        for (int i = 0; i < this.childCount; i++)
        {
            IBTNode childNode = GetChild(i) as IBTNode;
            JsonData sj = childNode.ToJsonData();
            ja.Add(sj);
        }
        data["children"] = ja;
        return data;
    }

    public override void ParseFrom(JsonData data)
    {
        // Base fields are parsed first, then each entry of "children" is rebuilt by BTNode.Parse
        // and appended in array order, so the round trip with ToJsonData keeps child order.
        base.ParseFrom(data);
        JsonData ja = data["children"];
        for (int i = 0; i < ja.Count; i++)
        {
            BTNode childNode = BTNode.Parse(ja[i]);
            AddChild(childNode);
        }
    }
}
