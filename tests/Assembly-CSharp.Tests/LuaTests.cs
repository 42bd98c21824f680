using System;
using System.Collections.Generic;
using System.IO;
using SLua;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class LuaTests : EngineTest
{
    public class Vector2Event : UnityEvent<Vector2> { }

    readonly LuaSvr svr;
    readonly List<string> logs = new List<string>();

    public LuaTests()
    {
        svr = new LuaSvr();
        // No progress or completion callbacks are needed here.
        svr.init(null, null);
        Application.logMessageReceived += OnLog;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        // Both hooks are static, so they are cleared to keep them out of later tests.
        SLua.Logger.LogAction = null;
        LuaState.loaderDelegate = null;
        base.Dispose();
        svr.luaState.Dispose();
    }

    void OnLog(string message, string stack, LogType type) { logs.Add(type + ":" + message); }

    LuaState L => svr.luaState;
    /// <summary>
    /// A missing global comes back as null, and the call then throws.
    /// </summary>
    object Call(string f, params object[] args) => ((LuaFunction)L[f]).call(args);

    /// <summary>Scenes A and B with one root each, A loaded.</summary>
    static void Scenes()
    {
        // Jump state is static and is cleared so that earlier tests do not leak into this one.
        SceneTests.ResetJumps();
        SceneManager.Register("A", () => new GameObject("A-root"));
        SceneManager.Register("B", () => new GameObject("B-root"));
        SceneManager.LoadScene("A");
    }

    [Fact]
    public void LuaMadeConfigAddsAndRemovesFunctionsAndTheManagerJumpsKeepingAScene()
    {
        Scenes();
        // Assigning a function sets the handler, {'+=', f} adds one and {'-=', f} removes one.
        // After a, +b, +a, -a, the handlers run as a then b.
        L.doString(@"
            calls = {}
            local function a(op) calls[#calls + 1] = 'a ' .. op.from .. '>' .. op.to end
            local function b(op) calls[#calls + 1] = 'b ' .. op.to end
            local cfg = SceneConfig()
            cfg.onSceneJumped = a
            cfg.onSceneJumped = { '+=', b }
            cfg.onSceneJumped = { '+=', a }
            cfg.onSceneJumped = { '-=', a }
            SceneJumpManager.RegConfig('B', cfg)
            SceneJumpManager.JumpTo({ 'A' }, 'B')
            function after()
                SceneJumpManager.ResetStack('X')
                return SceneJumpManager.GetPreScene(0), SceneJumpManager.UnregConfig('B'), SceneJumpManager.UnregConfig('B')
            end");
        SceneTests.Settle();
        var calls = (LuaTable)L["calls"];
        Assert.Equal(new object[] { "a A>B", "b B", null }, new[] { calls[1], calls[2], calls[3] });
        Assert.Equal("B", SceneJumpManager.current);
        // A jump that keeps { 'A' } leaves A loaded under B.
        Assert.True(SceneManager.GetSceneByName("A").isLoaded);
        // ResetStack('X') makes X the previous scene. UnregConfig is true the first time and false
        // once the config is gone.
        Assert.Equal(new object[] { "X", true, false }, (object[])Call("after"));
    }

    [Fact]
    public void EnumTablesGiveTheValuesTheBoundMethodsTake()
    {
        Scenes();
        var r = (object[])L.doString(@"
            SceneJumpManager.JumpTo('B', ToSceneMode.Replace)
            return ToSceneMode.Single, Lantevan.IAP.ProductType.InApp");
        SceneTests.Settle();
        // Lua numbers come back as doubles: ToSceneMode.Single is 2 and ProductType.InApp is 0.
        Assert.Equal(new object[] { 2.0, 0.0 }, r);
        // Replace leaves no way back, unlike the Single and Additive jumps
        Assert.Equal("B", SceneJumpManager.current);
        Assert.Null(SceneJumpManager.GetPreScene(0));
    }

    [Fact]
    public void FailuresOfBoundCallsAreLuaErrorsAtTheCallersLineAndLeaveTheStack()
    {
        var printer = new GameObject("line").AddComponent<TextPrinter>();
        var door = new GameObject("door").AddComponent<UIStatusControl>();
        // The stack top is recorded to check that failed calls leave nothing on the Lua stack.
        int top = LuaDLL.lua_gettop(L.L);
        L.doString(@"
            function try(f) local ok, e = pcall(f) return e end
            function run(printer, door)
                return {
                    try(function() printer.charPerSeconds = 'fast' end),
                    try(function() printer.StopPrint(door) end),
                    try(function() door.status = 'ajar' end),
                    try(function() printer.isPrinting = true end),
                    try(function() SceneConfig().onSceneLeave = 42 end),
                    try(function() SceneJumpManager.JumpTo('B', 'Replace') end),
                }
            end");
        var r = (LuaTable)Call("run", printer, door);
        Assert.Equal("temp buffer:5: bad argument #2 (number expected, got string)", r[1]);
        Assert.Equal("temp buffer:6: Specified cast is not valid.", r[2]);
        Assert.Equal("temp buffer:7: Cant find status:ajar", r[3]);
        Assert.Equal("temp buffer:8: field isPrinting of TextPrinter can not be set", r[4]);
        Assert.Equal("temp buffer:9: bad argument #2 (Action`1 expected, got number)", r[5]);
        // The mode given as the string 'Replace' matches no JumpTo overload.
        Assert.Equal("temp buffer:10: No matched override function JumpTo to call", r[6]);
        Assert.Equal(top, LuaDLL.lua_gettop(L.L));
    }

    [Fact]
    public void UnityEventListenersFromLuaRunRemoveAndReportErrors()
    {
        var ev = new Vector2Event();
        L.doString(@"
            got = {}
            local function f(v) got[#got + 1] = v.x + v.y end
            local function bad(v) error('listener broke') end
            local function late(v) got.late = v.y end
            function run(ev)
                ev:AddListener(f)
                ev:AddListener(bad)
                coroutine.wrap(function() ev:AddListener(late) end)()
                ev:Invoke({ x = 1, y = 2 })
                ev:RemoveListener(f)
                return select(2, pcall(ev.AddListener, ev, 5))
            end");
        Assert.EndsWith("bad argument #2 (function expected, got number)", (string)Call("run", ev));
        ev.Invoke(new Vector2(10, 20));
        var got = (LuaTable)L["got"];
        Assert.Equal(3.0, got[1]);
        Assert.Null(got[2]);
        Assert.Equal(20.0, got["late"]);
        // bad's error is logged once per Invoke as an Error, and the listeners after it still run.
        Assert.Equal(2, logs.FindAll(m => m.StartsWith("Error:") && m.Contains("listener broke")).Count);
        Assert.Equal(0, LuaDLL.lua_gettop(L.L));
    }

    LuaTable Recorder(string name)
    {
        return (LuaTable)L.doString(@"
            local t = { __name = '" + name + @"' }
            for _, m in ipairs({ 'Awake', 'OnEnable', 'Start', 'OnDisable', 'OnDestroy', 'OnBecameVisible',
                                 'OnBecameInvisible', 'OnCollisionEnter', 'OnCollisionExit2D', 'OnApplicationPause' }) do
                t[m] = function(self, arg)
                    calls[#calls + 1] = self.__name .. '.' .. m .. (arg ~= nil and ('(' .. tostring(arg) .. ')') or '')
                end
            end
            return t");
    }

    List<string> Calls()
    {
        var t = (LuaTable)L["calls"];
        var r = new List<string>();
        // Entries are read up to the first nil, then the global is replaced so each check sees
        // only new calls.
        for (int i = 1; t[i] != null; i++) r.Add((string)t[i]);
        L["calls"] = L.doString("return {}");
        return r;
    }

    [Fact]
    public void LuaMonoBehaviourSendsItsMessagesToTheAddedTables()
    {
        L["calls"] = L.doString("return {}");
        var go = new GameObject("host");
        var mb = go.AddComponent<LuaMonoBehaviour>();
        mb._AddLuaTable(Recorder("A"));
        // A table added to an active host gets Awake, OnEnable and Start at once.
        Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start" }, Calls());
        PlayerLoop.Tick(0.02f);
        mb._AddLuaTable(Recorder("B"));
        Assert.Equal(new[] { "B.Awake", "B.OnEnable", "B.Start" }, Calls());
        // tableName joins the added tables' names, each prefixed with ':'.
        Assert.Equal(":A:B", mb.tableName);

        go.SendMessage("OnBecameVisible");
        go.SendMessage("OnCollisionEnter", new Collision());
        go.SendMessage("OnCollisionExit2D", new Collision2D());
        go.SendMessage("OnApplicationPause", true);
        go.SendMessage("OnBecameInvisible");
        Assert.Equal(new[] { "A.OnBecameVisible", "B.OnBecameVisible", "A.OnCollisionEnter(UnityEngine.Collision)",
            "B.OnCollisionEnter(UnityEngine.Collision)", "A.OnCollisionExit2D(UnityEngine.Collision2D)",
            "B.OnCollisionExit2D(UnityEngine.Collision2D)", "A.OnApplicationPause(true)", "B.OnApplicationPause(true)",
            "A.OnBecameInvisible", "B.OnBecameInvisible" }, Calls());

        mb.enabled = false;
        mb.enabled = true;
        Assert.Equal(new[] { "A.OnDisable", "B.OnDisable", "A.OnEnable", "B.OnEnable" }, Calls());
        UnityEngine.Object.Destroy(go);
        PlayerLoop.Tick(0.02f);
        // Destroy takes effect on the next tick, and each table gets OnDisable before OnDestroy.
        Assert.Equal(new[] { "A.OnDisable", "B.OnDisable", "A.OnDestroy", "B.OnDestroy" }, Calls());
    }

    [Fact]
    public void LuaMonoBehaviourTablesOnInactiveOrRemovedHosts()
    {
        L["calls"] = L.doString("return {}");
        var go = new GameObject("host");
        go.SetActive(false);
        var mb = go.AddComponent<LuaMonoBehaviour>();
        var a = Recorder("A");
        mb._AddLuaTable(a);
        // On an inactive host nothing runs until it is activated and ticked.
        Assert.Empty(Calls());
        go.SetActive(true);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start" }, Calls());

        L["a"] = a;
        var sameA = (LuaTable)L["a"];
        // Reading the table back from Lua gives a new wrapper. Removal matches the Lua table, so
        // the second removal finds nothing and warns.
        Assert.NotSame(a, sameA);
        mb.__RemoveLuaTable(sameA);
        Assert.Equal(new[] { "A.OnDisable", "A.OnDestroy" }, Calls());
        mb.__RemoveLuaTable(a);
        Assert.Contains(logs, m => m.StartsWith("Warning:Remove luatable failed!!!:"));
        Assert.Empty(mb.luaObjects);
        Assert.Throws<Exception>(() => mb._AddLuaTable(null));

        var obj = new LuaMonoBehaviour.LuaMonoObject { luatable = Recorder("C") };
        // Only calls made between Awake and OnDestroy reach the table. A call after OnDestroy logs
        // a warning.
        obj.Call("OnDestroy");
        obj.Call("Awake");
        obj.Call("OnDestroy");
        obj.Call("Start");
        Assert.Equal(new[] { "C.Awake", "C.OnDestroy" }, Calls());
        Assert.Contains(logs, m => m == "Warning:Try to call function on a destroyed LuaMonoBehaviour");
    }

    [Fact]
    public void LuaPrintAndErrorsGoThroughSLuaLogger()
    {
        L.doString("print('plain', 1)");
        Assert.Contains("Log:plain\t1", logs);

        var routed = new List<string>();
        // Once LogAction is set, print goes to it as Trace and errors as Error, and nothing
        // reaches Unity's log.
        SLua.Logger.LogAction = (level, msg) => routed.Add(level + ":" + msg);
        logs.Clear();
        L.doString("print('hello', nil, true)");
        object ret;
        // doBuffer reports syntax and runtime errors by returning false. doString throws with a
        // traceback.
        Assert.False(L.doBuffer(System.Text.Encoding.UTF8.GetBytes("local x = = 1"), "broken", out ret));
        Assert.False(L.doBuffer(System.Text.Encoding.UTF8.GetBytes("error('boom')"), "raises", out ret));
        var e = Assert.Throws<Exception>(() => L.doString("local t = nil; return t.x", "chunk"));
        Assert.StartsWith("chunk:1: attempt to index a nil value", e.Message);
        Assert.Contains("stack traceback", e.Message);

        Assert.Equal("Trace:hello\tnil\ttrue", routed[0]);
        Assert.StartsWith("Error:broken:1: unexpected symbol", routed[1]);
        Assert.StartsWith("Error:raises:1: boom", routed[2]);
        Assert.StartsWith("Error:chunk:1: attempt to index a nil value", routed[3]);
        Assert.Equal(4, routed.Count);
        Assert.Empty(logs);
    }

    [Fact]
    public void LuaSvrRunsBindersInOrderAndStartsMainThroughTheLoader()
    {
        // require('game.util') resolves to Resources/game/util.lua under root.
        Directory.CreateDirectory(Path.Combine(root, "Resources", "game"));
        File.WriteAllText(Path.Combine(root, "Resources", "game", "util.lua"), "return { twice = function(x) return x * 2 end }");
        File.WriteAllText(Path.Combine(root, "Resources", "boot.lua"),
            "local util = require('game.util')\nfunction main() return util.twice(21), ToSceneMode.Single end");
        var progress = new List<int>();
        bool done = false;
        var svr2 = new LuaSvr();
        try
        {
            svr2.init(progress.Add, () => done = true, LuaSvrFlag.LSF_DEBUG);
            Assert.True(done);
            // Progress ends at 100 once init completes.
            Assert.Equal(100, progress[progress.Count - 1]);
            Assert.Equal(new object[] { 42.0, 2.0 }, svr2.start("boot"));
            Assert.Same(svr2.luaState, LuaSvr.mainState);
            Assert.Same(svr2.luaState, LuaState.get(svr2.luaState.L));

            // Here the loader returns null for any name but "boot", and start then throws.
            LuaState.loaderDelegate = name => name == "boot" ? System.Text.Encoding.UTF8.GetBytes("function main() return 'own' end") : null;
            Assert.Equal("own", svr2.start("boot"));
            Assert.Throws<Exception>(() => svr2.start("missing"));
        }
        finally { svr2.luaState.Dispose(); }
    }
}
