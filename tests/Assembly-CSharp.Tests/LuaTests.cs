using System;
using System.Collections.Generic;
using System.IO;
using SLua;
using UAnimation;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Wrappers in the generated form for tween classes that BindCustom named but the first commit
/// has no wrapper for; LuaSvr finds them through their [LuaBinder] as it finds BindCustom.
/// </summary>
[LuaBinder(4)]
public class LuaTestBinder
{
    public static Action<IntPtr>[] GetBindList()
    {
        return new Action<IntPtr>[] { Lua_TestTween.reg, Lua_TestTweenMode.reg, Lua_TestTweenEvent.reg, Lua_TestTweenBase.reg };
    }
}

public class Lua_TestTween : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Make_s(IntPtr l)
    {
        try { GameObject a1; checkType(l, 1, out a1); pushValue(l, true); pushValue(l, Tween.Make(a1)); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Duration(IntPtr l)
    {
        try { Tween self = (Tween)checkSelf(l); float a1; checkType(l, 2, out a1); pushValue(l, true); pushValue(l, self.Duration(a1)); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Mode(IntPtr l)
    {
        try { Tween self = (Tween)checkSelf(l); TweenMode a1; checkEnum(l, 2, out a1); pushValue(l, true); pushValue(l, self.Mode(a1)); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int MoveTo(IntPtr l)
    {
        try
        {
            int argc = LuaDLL.lua_gettop(l);
            if (matchType(l, argc, 2, typeof(Vector3)))
            {
                Tween self = (Tween)checkSelf(l); Vector3 a1; checkType(l, 2, out a1);
                pushValue(l, true); pushValue(l, self.MoveTo(a1)); return 2;
            }
            else if (matchType(l, argc, 2, typeof(Vector3), typeof(Vector3)))
            {
                Tween self = (Tween)checkSelf(l); Vector3 a1; checkType(l, 2, out a1); Vector3 a2; checkType(l, 3, out a2);
                pushValue(l, true); pushValue(l, self.MoveTo(a1, a2)); return 2;
            }
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function MoveTo to call");
            return 2;
        }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Go(IntPtr l)
    {
        try { Tween self = (Tween)checkSelf(l); Action a1; checkDelegate(l, 2, out a1); pushValue(l, true); pushValue(l, self.Go(a1)); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_currentTime(IntPtr l)
    {
        try { Tween self = (Tween)checkSelf(l); pushValue(l, true); pushValue(l, self.currentTime); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_currentTime(IntPtr l)
    {
        try { Tween self = (Tween)checkSelf(l); float v; checkType(l, 2, out v); self.currentTime = v; pushValue(l, true); return 1; }
        catch (Exception e) { return error(l, e); }
    }
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "UAnimation.Tween");
        addMember(l, Make_s);
        addMember(l, Duration);
        addMember(l, Mode);
        addMember(l, MoveTo);
        addMember(l, Go);
        addMember(l, "currentTime", get_currentTime, set_currentTime, true);
        createTypeMetatable(l, null, typeof(Tween));
    }
}

public class Lua_TestTweenMode : LuaObject
{
    public static void reg(IntPtr l)
    {
        getEnumTable(l, "UAnimation.TweenMode");
        addMember(l, 0, "Once");
        addMember(l, 1, "Loop");
        addMember(l, 2, "PingPong");
        addMember(l, 3, "Clamp");
        LuaDLL.lua_pop(l, 1);
    }
}

public class Lua_TestTweenEvent : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l)
    {
        try { float a1; checkType(l, 2, out a1); Action a2; checkDelegate(l, 3, out a2); pushValue(l, true); pushValue(l, new TweenEvent(a1, a2)); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Invoke(IntPtr l)
    {
        try { TweenEvent self = (TweenEvent)checkSelf(l); pushValue(l, true); pushValue(l, self.Invoke()); return 2; }
        catch (Exception e) { return error(l, e); }
    }
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "UAnimation.TweenEvent");
        addMember(l, Invoke);
        createTypeMetatable(l, constructor, typeof(TweenEvent));
    }
}

#pragma warning disable CS0612, CS0618
public class Lua_TestTweenBase : LuaObject
{
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Play(IntPtr l)
    {
        try { TweenBase self = (TweenBase)checkSelf(l); self.Play(); pushValue(l, true); return 1; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_time(IntPtr l)
    {
        try { TweenBase self = (TweenBase)checkSelf(l); float v; checkType(l, 2, out v); self.time = v; pushValue(l, true); return 1; }
        catch (Exception e) { return error(l, e); }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_onComplete(IntPtr l)
    {
        try
        {
            TweenBase self = (TweenBase)checkSelf(l);
            Action v;
            int op = checkDelegate(l, 2, out v);
            if (op == 0) self.onComplete = v;
            else if (op == 1) self.onComplete += v;
            else if (op == 2) self.onComplete -= v;
            pushValue(l, true);
            return 1;
        }
        catch (Exception e) { return error(l, e); }
    }
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "UAnimation.TweenBase");
        addMember(l, Play);
        addMember(l, "time", null, set_time, true);
        addMember(l, "onComplete", null, set_onComplete, true);
        createTypeMetatable(l, null, typeof(TweenBase), typeof(MonoBehaviour));
    }
}
#pragma warning restore CS0612, CS0618

public class LuaTests : EngineTest
{
    public class Vector2Event : UnityEvent<Vector2> { }

    readonly LuaSvr svr;
    readonly List<string> logs = new List<string>();

    public LuaTests()
    {
        svr = new LuaSvr();
        svr.init(null, null);
        Application.logMessageReceived += OnLog;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        SLua.Logger.LogAction = null;
        LuaState.loaderDelegate = null;
        base.Dispose();
        svr.luaState.Dispose();
    }

    void OnLog(string message, string stack, LogType type) { logs.Add(type + ":" + message); }

    LuaState L => svr.luaState;
    object Call(string f, params object[] args) => ((LuaFunction)L[f]).call(args);

    [Fact]
    public void LuaCodeConstructsCallsAndCallsBackThroughBoundTweens()
    {
        var go = new GameObject("mover");
        L.doString(@"
            function run(go)
                fired = 0
                local ev = UAnimation.TweenEvent(0.5, function() fired = fired + 1 end)
                first, second = ev:Invoke(), ev:Invoke()
                tween = UAnimation.Tween.Make(go):Duration(2):MoveTo({ x = 10, y = 0, z = 0 })
                tween:Go(function() done = true end)
                tween.currentTime = 1
                return tween.currentTime
            end");
        Assert.Equal(1.0, Call("run", go));
        Assert.Equal(1.0, L["fired"]);
        Assert.Equal(new object[] { true, false }, new[] { L["first"], L["second"] });
        Run(0.5f);
        Assert.Null(L["done"]);
        Run(1.6f);
        Assert.Equal(true, L["done"]);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.localPosition);
    }

    [Fact]
    public void LuaFunctionsAddAndRemoveThemselvesFromABoundDelegate()
    {
        var mover = new GameObject("m").AddComponent<TweenMoveTo>();
        mover.position = new Vector3(0, 3, 0);
        L.doString(@"
            count = {}
            local function a() count.a = (count.a or 0) + 1 end
            local function b() count.b = (count.b or 0) + 1 end
            function run(m)
                m.time = 0.25
                m.onComplete = a
                m.onComplete = { '+=', b }
                m.onComplete = { '+=', a }
                m.onComplete = { '-=', a }
                m:Play()
            end");
        Call("run", mover);
        Run(0.4f);
        Assert.Equal(new Vector3(0, 3, 0), mover.transform.localPosition);
        Assert.Equal(1.0, ((LuaTable)L["count"])["a"]);
        Assert.Equal(1.0, ((LuaTable)L["count"])["b"]);
    }

    [Fact]
    public void FailuresOfBoundCallsAreLuaErrorsAtTheCallerAndLeaveTheStack()
    {
        var go = new GameObject("g");
        int top = LuaDLL.lua_gettop(L.L);
        L.doString(@"
            function try(f, ...) local ok, e = pcall(f, ...) return e end
            function run(go)
                local t = UAnimation.Tween.Make(go)
                return {
                    try(function() t:Duration('slow') end),
                    try(function() t:MoveTo(1, 2, 3) end),
                    try(function() t.Duration(go, 1) end),
                    try(function() t.nothing = 1 end),
                    try(function() UAnimation.Tween.Make(nil) end),
                    try(function() t:Go(42) end),
                    t:MoveTo({ x = 1, y = 2, z = 0 }, { x = 3, y = 4, z = 0 }) == t,
                }
            end");
        var r = (LuaTable)Call("run", go);
        Assert.Equal("temp buffer:6: bad argument #2 (number expected, got string)", r[1]);
        Assert.Equal("temp buffer:7: No matched override function MoveTo to call", r[2]);
        Assert.Equal("temp buffer:8: Specified cast is not valid.", r[3]);
        Assert.Equal("temp buffer:9: field nothing of UAnimation.Tween can not be set", r[4]);
        Assert.StartsWith("temp buffer:10: ", (string)r[5]);
        Assert.Equal("temp buffer:11: bad argument #2 (Action expected, got number)", r[6]);
        Assert.Equal(true, r[7]);
        Assert.Equal(top, LuaDLL.lua_gettop(L.L));
    }

    [Fact]
    public void EnumTableGivesTheValuesAndCheckEnumRefusesOthers()
    {
        var go = new GameObject("g");
        L.doString(@"
            function run(go)
                local t = UAnimation.Tween.Make(go):Duration(1):MoveTo({ x = 4, y = 0, z = 0 }):Mode(UAnimation.TweenMode.Loop)
                t:Go(function() done = true end)
                return UAnimation.TweenMode.PingPong, select(2, pcall(t.Mode, t, 7))
            end");
        var r = (object[])Call("run", go);
        Assert.Equal(2.0, r[0]);
        Assert.EndsWith("bad argument #2 (7 is not a TweenMode)", (string)r[1]);
        Run(2.5f);
        Assert.Null(L["done"]);
        Assert.InRange(go.transform.localPosition.x, 1.8f, 2.2f);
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
        Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start" }, Calls());
        PlayerLoop.Tick(0.02f);
        mb._AddLuaTable(Recorder("B"));
        Assert.Equal(new[] { "B.Awake", "B.OnEnable", "B.Start" }, Calls());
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
        Assert.Empty(Calls());
        go.SetActive(true);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "A.Awake", "A.OnEnable", "A.Start" }, Calls());

        L["a"] = a;
        var sameA = (LuaTable)L["a"];
        Assert.NotSame(a, sameA);
        mb.__RemoveLuaTable(sameA);
        Assert.Equal(new[] { "A.OnDisable", "A.OnDestroy" }, Calls());
        mb.__RemoveLuaTable(a);
        Assert.Contains(logs, m => m.StartsWith("Warning:Remove luatable failed!!!:"));
        Assert.Empty(mb.luaObjects);
        Assert.Throws<Exception>(() => mb._AddLuaTable(null));

        var obj = new LuaMonoBehaviour.LuaMonoObject { luatable = Recorder("C") };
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
        SLua.Logger.LogAction = (level, msg) => routed.Add(level + ":" + msg);
        logs.Clear();
        L.doString("print('hello', nil, true)");
        object ret;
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
        Directory.CreateDirectory(Path.Combine(root, "Resources", "game"));
        File.WriteAllText(Path.Combine(root, "Resources", "game", "util.lua"), "return { twice = function(x) return x * 2 end }");
        File.WriteAllText(Path.Combine(root, "Resources", "boot.lua"),
            "local util = require('game.util')\nfunction main() return util.twice(21), UAnimation.TweenMode.Clamp end");
        var progress = new List<int>();
        bool done = false;
        var svr2 = new LuaSvr();
        try
        {
            svr2.init(progress.Add, () => done = true, LuaSvrFlag.LSF_DEBUG);
            Assert.True(done);
            Assert.Equal(100, progress[progress.Count - 1]);
            Assert.Equal(new object[] { 42.0, 3.0 }, svr2.start("boot"));
            Assert.Same(svr2.luaState, LuaSvr.mainState);
            Assert.Same(svr2.luaState, LuaState.get(svr2.luaState.L));

            LuaState.loaderDelegate = name => name == "boot" ? System.Text.Encoding.UTF8.GetBytes("function main() return 'own' end") : null;
            Assert.Equal("own", svr2.start("boot"));
            Assert.Throws<Exception>(() => svr2.start("missing"));
        }
        finally { svr2.luaState.Dispose(); }
    }
}
