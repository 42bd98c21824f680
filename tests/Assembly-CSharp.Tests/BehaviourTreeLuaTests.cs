using System;
using System.Collections.Generic;
using LitJson;
using SLua;
using UnityEngine;
using Xunit;

/// <summary>
/// Behaviour trees driven from Lua: the context is a Lua table whose _callback functions answer
/// the BTLua* nodes, and Lua code reaches the node classes through their wrappers.
/// </summary>
public class BehaviourTreeLuaTests : EngineTest
{
    readonly LuaSvr svr;
    readonly List<string> logs = new List<string>();

    public BehaviourTreeLuaTests()
    {
        svr = new LuaSvr();
        svr.init(null, null);
        Application.logMessageReceived += OnLog;
        // A callback answers a node at once from answers[tag], else keeps it in pending until
        // finish(tag, valid) answers it. BTAction and BTCondition have no wrapper, so Lua answers
        // through BTNode's as their Verify does: valid, then End (2).
        svr.luaState.doString(@"
            calls, answers, pending, loops = {}, {}, {}, 0
            local function answer(node, valid) node.isValid = valid; node.status = 2 end
            local function decide(node, ctx)
                calls[#calls + 1] = node.tag
                if answers[node.tag] ~= nil then answer(node, answers[node.tag]) else pending[node.tag] = node end
            end
            function finish(tag, valid) answer(pending[tag], valid) end
            ctx = { _callback = {
                act = decide, check = decide,
                again = function(rep, c)
                    loops = loops + 1
                    calls[#calls + 1] = rep.tag .. loops
                    if loops == 3 then rep:Stop(true) end
                end } }");
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
        svr.luaState.Dispose();
    }

    void OnLog(string message, string stack, LogType type) { logs.Add(type + ":" + message); }

    LuaState L => svr.luaState;
    object Call(string f, params object[] args) => ((LuaFunction)L[f]).call(args);

    List<string> Calls()
    {
        var t = (LuaTable)L["calls"];
        var r = new List<string>();
        // Reads the Lua array up to its first nil, then swaps in an empty table so each call
        // returns only the entries logged since the last one.
        for (int i = 1; t[i] != null; i++) r.Add((string)t[i]);
        L["calls"] = L.doString("return {}");
        return r;
    }

    static string Act(string tag) { return "{'type':'BTLuaAction','tag':'" + tag + "','funcName':'act'}"; }
    static string Cond(string tag) { return "{'type':'BTLuaCondition','tag':'" + tag + "','funcName':'check'}"; }
    static string Branch(string type, string tag, string rest, params string[] children)
    {
        return "{'type':'" + type + "','tag':'" + tag + "','children':[" + string.Join(",", children) + "]" + rest + "}";
    }

    [Fact]
    public void LuaCallbacksDecideATreeLoadedFromJsonEachFrame()
    {
        string json = Branch("BTForceSequnce", "root", "",
            Branch("BTSequence", "seq", "", Cond("c1"), Act("a1"), Act("a2")),
            Branch("BTSelector", "sel", "", Act("b1"), Cond("b2"), Act("b3")),
            Branch("BTParallelSequence", "par", "", Act("p1"), Act("p2")),
            Branch("BTLuaRepeat", "rep", ",'loopTime':0.25,'funcName':'again'", Act("r"))).Replace('\'', '"');
        var tree = new GameObject("bt").AddComponent<BTTree>();
        L.doString(@"
            answers = { c1 = true, a1 = false, a2 = true, b1 = false, b2 = true, b3 = true, p2 = true, r = true }
            function run(tree, json) tree:Load(json); tree:Setup(ctx, true) end");
        Call("run", tree, json);
        // Loading and writing back the tree reproduces the same JSON.
        Assert.Equal(JsonMapper.ToObject(json).ToJson(), tree.ToJsonData().ToJson());

        PlayerLoop.Tick(0.05f);
        Assert.Empty(logs);
        // The sequence stops at a1 (false) so a2 never runs; the selector stops at b2 (true); the
        // parallel node asks both children, and p1 stays pending.
        Assert.Equal(new[] { "c1", "a1", "b1", "b2", "p1", "p2" }, Calls());
        Run(0.2f, 0.05f);
        // Nothing is asked again while p1 is pending.
        Assert.Empty(Calls());
        Assert.Equal(BTNodeStatus.Running, tree.status);

        Call("finish", "p1", true);
        Run(0.5f, 0.05f);
        // After p1 finishes, the repeat fires every 0.25 s, so 0.5 s gives two loops, each asking
        // r.
        Assert.Equal(new[] { "rep1", "r", "rep2", "r" }, Calls());
        Assert.Equal(BTNodeStatus.Running, tree.status);
        PlayerLoop.Tick(0.05f);
        Assert.Equal(new[] { "rep3" }, Calls());
        // The third loop stops the repeat with true, which ends the tree.
        Assert.Equal(BTNodeStatus.End, tree.status);
        // The root ends invalid because its first child, the sequence, failed; the other three
        // children are valid.
        Assert.False(tree.isValid);
        for (int i = 0; i < 4; i++) Assert.Equal(i > 0, ((BTNode)tree.root.GetChild(i)).isValid);
    }

    [Fact]
    public void LuaCodeBuildsAndRunsNodesThroughTheirWrappers()
    {
        var tree = new GameObject("bt").AddComponent<BTTree>();
        L.doString(@"
            function build(tree)
                local seq, a, c = BTSequence('s'), BTLuaAction('a'), BTLuaCondition('c')
                a.funcName, c.funcName = 'act', 'check'
                seq:AddChild(a)
                local moved = seq:InsertChild(c, 0, false)
                local copy = BTNode.Parse(seq:ToJsonData())
                tree.root = copy
                answers.c = true
                tree:Loop(0.1, ctx)
                return { copy.typeName, copy.childCount, copy:GetChild(0).funcName, seq:GetChild(0) == c,
                         a.parent == seq, moved, tree.layer, tree.status, copy:GetChild(0).isValid,
                         select(2, pcall(tree.Loop, tree)) }
            end");
        var r = (LuaTable)Call("build", tree);
        // Lua numbers come back as doubles. InsertChild at index 0 puts c ahead of a.
        Assert.Equal(new object[] { "BTSequence", 2.0, "check", true, true, true, 2.0, 1.0, true },
            new[] { r[1], r[2], r[3], r[4], r[5], r[6], r[7], r[8], r[9] });
        // Loop called without a context matches no overload, and pcall returns that error message.
        Assert.EndsWith("No matched override function Loop to call", (string)r[10]);
        // c is answered at once from answers.c; a stays pending until finish.
        Assert.Equal(new[] { "c", "a" }, Calls());

        L.doString("function step(tree) finish('a', true) tree:Loop(ctx) return tree.status, tree.isValid end");
        Assert.Equal(new object[] { 2.0, true }, Call("step", tree));
    }

    [Fact]
    public void LuaNodesWithoutTheirCallbackWait()
    {
        var json = "{'type':'BTParallelSequence','tag':'p','children':[{'type':'BTLuaAction','tag':'a','funcName':'none'}]}";
        var trees = new BTTree[2];
        for (int i = 0; i < 2; i++)
        {
            trees[i] = new GameObject("bt").AddComponent<BTTree>();
            trees[i].Load(json.Replace('\'', '"'));
        }
        trees[0].Setup(L.doString("return {}"), true);
        trees[1].Setup(L["ctx"], true);
        Run(0.1f);
        // Only the tree whose context has no _callback table logs an error; a missing function
        // inside _callback only leaves its node waiting.
        Assert.Equal(new[] { "Error:No _callback" }, logs);
        Assert.Equal(BTNodeStatus.Running, trees[0].status);
        Assert.Equal(BTNodeStatus.Running, trees[1].status);
    }
}
