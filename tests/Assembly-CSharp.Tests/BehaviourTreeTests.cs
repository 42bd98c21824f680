using System;
using LitJson;
using Serialization;
using TreeDesign;
using Xunit;

/// <summary>
/// The tree model the behaviour and condition trees stand on: TreeNode editing and the condition
/// tree's JSON.
/// </summary>
public class BehaviourTreeTests : EngineTest
{
    [Fact]
    public void AddAndRemoveKeepOneParentPerNode()
    {
        TreeNode a = new TreeNode(), b = new TreeNode(), x = new TreeNode(), y = new TreeNode();
        a.AddChild(x);
        a.AddChild(y);
        // Adding a node that already has a parent first takes it from that parent.
        b.AddChild(x);
        Assert.Same(b, x.parent);
        Assert.Equal(1, a.childCount);
        Assert.Same(y, a.GetChild(0));
        // Re-adding an existing child, or adding a node to itself, leaves the count unchanged.
        a.AddChild(y);
        Assert.Equal(1, a.childCount);
        a.AddChild(a);
        Assert.Equal(1, a.childCount);
        y.RemoveSelf();
        Assert.Null(y.parent);
        Assert.False(a.hasChildren);
        Assert.Null(a.lastChild);
        // Removing a node that is not a child returns false and leaves its real parent alone.
        Assert.False(a.RemoveChild(x));
        Assert.Null(x.parent);
        Assert.Equal(1, b.childCount);
    }

    [Fact]
    public void InsertMovesWithinTheSameParent()
    {
        var p = new TreeNode();
        var n = new TreeNode[5];
        for (int i = 0; i < n.Length; i++) p.AddChild(n[i] = new TreeNode());
        // The index counts positions before the node is taken out, so 2 and 3 both leave n[2]
        // where it is and return false.
        Assert.False(p.InsertChild(n[2], 2));
        Assert.False(p.InsertChild(n[2], 3));
        // n[1], taken from index 1 and put before the old index 4, ends at index 3.
        Assert.True(p.InsertChild(n[1], 4));
        Assert.Equal(new[] { n[0], n[2], n[3], n[1], n[4] }, Children(p));
        Assert.True(p.InsertChild(n[4], 0));
        Assert.Equal(new[] { n[4], n[0], n[2], n[3], n[1] }, Children(p));
        var stranger = new TreeNode();
        // An index equal to childCount appends; anything beyond it throws.
        Assert.True(p.InsertChild(stranger, 5));
        Assert.Same(stranger, p.lastChild);
        Assert.ThrowsAny<ArgumentOutOfRangeException>(() => p.InsertChild(new TreeNode(), 9));
    }

    [Fact]
    public void ChildLimitBlocksOnlyAZeroLimit()
    {
        var leaf = new ConditionNode();
        Assert.False(leaf.canHasChildren);
        // A zero limit makes every child operation throw exactly Exception, though RemoveAll does
        // not.
        Assert.Throws<Exception>(() => leaf.AddChild(new TreeNode()));
        Assert.Throws<Exception>(() => leaf.InsertChild(new TreeNode(), 0));
        Assert.Throws<Exception>(() => leaf.RemoveChild(new TreeNode()));
        Assert.Throws<Exception>(() => leaf.GetChild(0));
        leaf.RemoveAll();

        var not = new ConditionLogic { op = ConditionLogic.OP.NOT };
        Assert.True(not.canHasChildren);
        not.AddChild(new ConditionNode());
        // A NOT takes one child. canHasChildren reports that, but AddChild still accepts a second.
        Assert.False(not.canHasChildren);
        not.AddChild(new ConditionNode());
        Assert.Equal(2, not.childCount);
        // The limit follows op, so switching to OR lifts it.
        not.op = ConditionLogic.OP.OR;
        Assert.True(not.canHasChildren);
        not.RemoveAll();
        Assert.Equal(0, not.childCount);
    }

    [Fact]
    public void ConditionTreeRoundTripsThroughJson()
    {
        var and = new ConditionLogic { op = ConditionLogic.OP.AND, tag = "t", description = "all" };
        and.AddChild(new ConditionNode { funcName = "hasGold", description = "gold" });
        var not = new ConditionLogic { op = ConditionLogic.OP.NOT };
        not.AddChild(new ConditionNode { funcName = "isDead" });
        and.AddChild(not);
        var or = new ConditionLogic { op = ConditionLogic.OP.OR };
        or.AddChild(new ConditionNode { funcName = "a" });
        or.AddChild(new ConditionNode { funcName = "b" });
        and.AddChild(or);
        string json = and.ToJsonData().ToJson();

        var back = new ConditionLogic();
        (back as IJsonSerializable).Parse(JsonMapper.ToObject(json));
        Assert.Equal(json, back.ToJsonData().ToJson());
        Assert.Equal(ConditionLogic.OP.NOT, ((ConditionLogic)back.GetChild(1)).op);
        Assert.Equal(1, back.GetChild(1).maxChildrenLimit);
        Assert.Equal("isDead", ((ConditionNode)back.GetChild(1).GetChild(0)).funcName);
        // Parsing sets each child's parent.
        Assert.Same(back, back.GetChild(2).parent);
    }

    [Fact]
    public void ConditionParseSkipsUnknownTypesAndOps()
    {
        var logic = new ConditionLogic { op = ConditionLogic.OP.OR };
        logic.Parse(JsonMapper.ToObject(
            "{\"op\":\"XOR\",\"des\":\"\",\"tag\":\"\",\"children\":[{\"type\":\"Other\"}," +
            "{\"type\":\"ConditionNode\",\"func\":\"f\",\"des\":\"\"}]}"));
        // An unknown op leaves the op already set, and a child of unknown type is dropped.
        Assert.Equal(ConditionLogic.OP.OR, logic.op);
        Assert.Equal(1, logic.childCount);
        Assert.Equal("f", ((ConditionNode)logic.GetChild(0)).funcName);
    }

    static TreeNode[] Children(TreeNode p)
    {
        var list = new TreeNode[p.childCount];
        for (int i = 0; i < list.Length; i++) list[i] = p.GetChild(i);
        return list;
    }
}
