using System.Collections.Generic;
using System.Linq;
using LitJson;
using TreeDesign;
using UnityEngine;
using Xunit;

/// <summary>
/// Behaviour trees loaded from JSON by BTTree and run by the player loop, with the actions and
/// conditions answered from C#: a node named in <see cref="answers"/> verifies at once, any other
/// waits in <see cref="waiting"/> until the test verifies it.
/// </summary>
public class BehaviourTreeRunTests : EngineTest
{
    /// <summary>
    /// Tags in the order the tree invoked its actions and conditions, repeats included.
    /// </summary>
    readonly List<string> calls = new List<string>();
    /// <summary>
    /// Every condition tag needs an entry here, because onCheck reads it with the indexer, which
    /// throws on a missing key.
    /// </summary>
    readonly Dictionary<string, bool> answers = new Dictionary<string, bool>();
    /// <summary>
    /// Holds the latest pending action per tag. A later run of the same tag replaces the entry.
    /// </summary>
    readonly Dictionary<string, BTAction> waiting = new Dictionary<string, BTAction>();
    readonly object context = new object();

    static string Leaf(string type, string tag) { return "{'type':'" + type + "','tag':'" + tag + "'}"; }
    static string Act(string tag) { return Leaf("BTAction", tag); }
    static string Cond(string tag) { return Leaf("BTCondition", tag); }
    static string Branch(string type, string tag, params string[] children)
    {
        return "{'type':'" + type + "','tag':'" + tag + "','children':[" + string.Join(",", children) + "]}";
    }
    /// <summary>
    /// Swaps every single quote, so no tag or value built with these helpers may contain one.
    /// </summary>
    static string Json(string quoted) { return quoted.Replace('\'', '"'); }

    BTTree Tree(string json, bool autoUpdate = true)
    {
        var tree = new GameObject("bt").AddComponent<BTTree>();
        tree.Load(Json(json));
        // Wiring must come before Setup: with autoUpdate the player loop runs the tree on the next
        // tick, and unwired leaves have no callbacks.
        Wire(tree.root);
        tree.Setup(context, autoUpdate);
        return tree;
    }

    void Wire(TreeNode node)
    {
        var action = node as BTAction;
        if (action != null)
            action.onAction = (a, ctx) =>
            {
                // The context given to Setup must reach each leaf as the same instance.
                Assert.Same(context, ctx);
                calls.Add(a.tag);
                bool valid;
                if (answers.TryGetValue(a.tag, out valid)) a.Verify(valid);
                else waiting[a.tag] = a;
            };
        var condition = node as BTCondition;
        if (condition != null)
            condition.onCheck = (c, ctx) => { calls.Add(c.tag); c.Verify(answers[c.tag]); };
        for (int i = 0; i < node.childCount; i++) Wire(node.GetChild(i));
    }

    [Fact]
    public void TreeFromJsonRunsEachFrameAndStartsOver()
    {
        answers["ready"] = true;
        var tree = new GameObject("bt").AddComponent<BTTree>();
        tree._serialization = new TextAsset(Json(Branch("BTSequence", "root", Cond("ready"), Act("walk"))));
        tree.TryReload();
        Wire(tree.root);
        // With autoUpdate off, ticks never run the tree, so calls stay empty. The second Setup
        // turns it on.
        tree.Setup(context, false);
        Run(0.1f);
        Assert.Empty(calls);

        tree.Setup(context, true);
        Run(0.1f);
        Assert.Equal(new[] { "ready", "walk" }, calls);
        Assert.Equal(BTNodeStatus.Running, tree.status);
        Assert.True(tree.isRuning);

        waiting["walk"].Verify(true);
        // One tick finishes the sequence; the next one starts it over from the condition.
        PlayerLoop.Tick(0.02f);
        Assert.Equal(BTNodeStatus.End, tree.status);
        Assert.True(tree.isValid);
        Assert.False(tree.isRuning);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "ready", "walk", "ready", "walk" }, calls);
        // Depth in levels: the sequence and its leaves make 2.
        Assert.Equal(2, tree.layer);
    }

    // the rows BehaviourTreeLuaTests' tree does not reach
    [Theory]
    [InlineData("BTSequence", "a+ b+", "a b", true)]
    [InlineData("BTSelector", "a- b-", "a b", false)]
    [InlineData("BTForceSequnce", "a+ b+", "a b", true)]
    [InlineData("BTParallelSequence", "a+ b- c+", "a b c", false)]
    public void BranchRunsChildrenByItsRule(string type, string children, string called, bool valid)
    {
        var tags = children.Split(' ');
        // Each child is a one-letter tag, where a trailing + answers true and - answers false. The
        // expected calls show the parallel sequence still starts c after b fails.
        foreach (var t in tags) answers[t.Substring(0, 1)] = t.EndsWith("+");
        var tree = Tree(Branch(type, "root", tags.Select(t => Act(t.Substring(0, 1))).ToArray()));
        // One tick is enough because every action answers at once.
        PlayerLoop.Tick(0.02f);
        Assert.Equal(called.Split(' '), calls);
        Assert.Equal(BTNodeStatus.End, tree.status);
        Assert.Equal(valid, tree.isValid);
    }

    [Fact]
    public void ParallelSequenceWaitsForEveryChild()
    {
        var tree = Tree(Branch("BTParallelSequence", "root", Act("a"), Act("b")));
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "a", "b" }, calls);
        waiting["b"].Verify(true);
        Run(0.1f);
        // b has finished but a has not, so the parallel sequence keeps running.
        Assert.Equal(BTNodeStatus.Running, tree.status);
        waiting["a"].Verify(true);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(BTNodeStatus.End, tree.status);
        Assert.True(tree.isValid);
        // Neither child is started again while the other waits.
        Assert.Equal(new[] { "a", "b" }, calls);
    }

    [Fact]
    public void RepeatWaitsForItsChildrenBeforeTheNextLoop()
    {
        var tree = Tree("{'type':'BTRepeat','tag':'r','children':[" + Act("a") + "],'loopTime':0}");
        Run(0.1f);
        // The repeat starts no other loop while a waits.
        Assert.Single(calls);
        waiting["a"].Verify(true);
        PlayerLoop.Tick(0.02f);
        // One tick ends the loop and the next starts it again, so the repeat never reports End
        // here.
        PlayerLoop.Tick(0.02f);
        Assert.Equal(2, calls.Count);
        Assert.Equal(BTNodeStatus.Running, tree.status);
    }

    [Fact]
    public void TreeRoundTripsThroughJson()
    {
        string json = Json(Branch("BTSequence", "root",
            Branch("BTSelector", "pick", Cond("c"), Act("x")),
            "{'type':'BTRepeat','tag':'r','children':[" +
                Branch("BTParallelSequence", "p", Act("y"), Branch("BTForceSequnce", "f", Act("z"))) +
                "],'loopTime':0.1}"));
        var tree = Tree(json);
        string saved = tree.ToJsonData().ToJson();
        // Compared with LitJson's own rewrite of the input, so formatting and key order match.
        Assert.Equal(JsonMapper.ToObject(json).ToJson(), saved);

        var copy = Tree(saved);
        Assert.Equal(saved, copy.ToJsonData().ToJson());
        var repeat = (BTRepeat)copy.root.GetChild(1);
        Assert.Equal(0.1f, repeat.loopTime);
        Assert.IsType<BTForceSequnce>(repeat.GetChild(0).GetChild(1));
        Assert.Equal("z", ((BTNode)repeat.GetChild(0).GetChild(1).GetChild(0)).tag);
        // Sequence, repeat, parallel sequence, force sequence and z make five levels.
        Assert.Equal(5, copy.layer);
    }

    [Fact]
    public void OnRunLoopsANodeAsACoroutineUntilItEnds()
    {
        var tree = Tree(Branch("BTSequence", "root", Act("a")), false);
        // With autoUpdate off, only this coroutine drives the root.
        tree.StartCoroutine(tree.root.OnRun(context));
        Run(0.1f);
        Assert.True(tree.root.isRuning);
        waiting["a"].Verify(true);
        Run(0.1f);
        Assert.False(tree.root.isRuning);
        Assert.Equal(BTNodeStatus.End, tree.root.status);
        // The coroutine stops once the root ends, without running a again.
        Assert.Single(calls);
    }
}
