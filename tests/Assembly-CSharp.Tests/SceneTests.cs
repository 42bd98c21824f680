/*
 * Drives SceneJumpManager through engine-ticked scene jumps and checks several things: the order
 * of SceneConfig callbacks, the loaded scene list, the back stack, progress, and the Lua binding.
 * It also covers CommonShowHide, AsyncAction and UIActionOp. Each test registers scenes through
 * Scene, which records every callback name into the shared _log, and loads a starting scene
 * directly with SceneManager. It then issues JumpTo or Back and calls Settle to tick the player
 * loop until no jump is running. ResetJumps runs in the constructor so that manager state held in
 * statics cannot carry from one test into the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SLua;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneTests : EngineTest
{
    /// <summary>
    /// Callback names in firing order. xUnit builds a new instance of the class per test, so each
    /// test starts with an empty log.
    /// </summary>
    readonly List<string> _log = new List<string>();

    /// <summary>
    /// Runs before every test method, because xUnit constructs the class anew for each one.
    /// </summary>
    public SceneTests() { ResetJumps(); }

    /// <summary>Clears the manager's static state a test before may have left.</summary>
    internal static void ResetJumps()
    {
        SceneJumpManager.Reset();
        // Besides Reset, the private statics _jumping, _jumpOp and _disabledScenes are cleared by
        // reflection. This stops a jump left mid-flight or a scene left marked disabled from
        // blocking or skewing the next test. If a field name changes, GetField returns null and
        // the call throws, so every test fails at construction. The dictionary is cast to the
        // non-generic IDictionary so it can be cleared without naming its key and value types.
        var t = typeof(SceneJumpManager);
        const BindingFlags f = BindingFlags.Static | BindingFlags.NonPublic;
        t.GetField("_jumping", f).SetValue(null, false);
        t.GetField("_jumpOp", f).SetValue(null, null);
        ((IDictionary)t.GetField("_disabledScenes", f).GetValue(null)).Clear();
    }

    /// <summary>A scene holding one root object named after it, and a config that logs every callback.</summary>
    SceneConfig Scene(string name)
    {
        // The factory builds the scene's content. Its single root named "<name>-root" is what Root
        // looks up to check whether the scene is loaded or active.
        SceneManager.Register(name, () => new GameObject(name + "-root"));
        var cfg = new SceneConfig();
        // Every callback appends "<scene>.<callback>", so tests can compare the exact firing
        // sequence across scenes.
        cfg.onPreSceneLeave = op => _log.Add(name + ".PreLeave");
        cfg.onPreSceneJump = op => _log.Add(name + ".PreJump");
        cfg.onPreFreeRes = op => _log.Add(name + ".PreFreeRes");
        cfg.onSceneLeave = op => _log.Add(name + ".Leave");
        cfg.onSceneJumped = op => _log.Add(name + ".Jumped");
        cfg.onSceneDisable = op => _log.Add(name + ".Disable");
        cfg.onSceneEnable = op => _log.Add(name + ".Enable");
        // Tests later replace handlers on the returned config, for example with Wait or Cancel,
        // and rely on those changes taking effect after registration.
        SceneJumpManager.RegConfig(name, cfg);
        return cfg;
    }

    static string[] Loaded()
    {
        // Loaded scene names in SceneManager index order, so assertions check both membership and
        // order.
        return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
    }

    static GameObject Root(string scene)
    {
        // Single throws unless exactly one root carries the expected name, so this also asserts
        // the scene was built once by its registered factory.
        return SceneManager.GetSceneByName(scene).GetRootGameObjects().Single(g => g.name == scene + "-root");
    }

    internal static void Settle()
    {
        // Ticks at most 30 frames of 0.02 s while a jump runs, then always ticks once more. The
        // final assert fails the test if a jump is still running after that bound.
        for (int i = 0; i < 30 && SceneJumpManager.isJumping; i++) PlayerLoop.Tick(0.02f);
        PlayerLoop.Tick(0.02f);
        Assert.False(SceneJumpManager.isJumping);
    }

    [Fact]
    public void JumpToSingleRunsConfigsInOrderReportsProgressAndStacksTheScene()
    {
        Scene("A");
        var b = Scene("B");
        var progress = new List<double>();
        // Rounded to two places so float noise cannot break the exact sequence comparison below.
        b.onProgressUpdate = op => progress.Add(Math.Round(op.progress, 2));
        SceneManager.LoadScene("A");
        var rootA = Root("A");

        SceneJumpManager.JumpTo("B");
        Assert.True(SceneJumpManager.isJumping);
        // Issued while the jump to B is still running. The log and final state show it is ignored,
        // not queued.
        SceneJumpManager.JumpTo("A");
        Settle();

        // Order: leaving scene's PreLeave, target's PreJump, leaving scene's PreFreeRes and Leave,
        // then target's Jumped.
        Assert.Equal(new[] { "A.PreLeave", "B.PreJump", "A.PreFreeRes", "A.Leave", "B.Jumped" }, _log);
        Assert.Equal(new[] { 0.1, 0.2, 0.2, 0.2, 0.41, 0.62, 1 }, progress);
        Assert.Equal("B", SceneJumpManager.current);
        Assert.Equal(new[] { "B" }, Loaded());
        // Unity's overloaded == reports a destroyed object as null, which shows the single jump
        // unloaded A.
        Assert.True(rootA == null);
        Assert.True(SceneJumpManager.Instance != null);
        // Index 0 is the newest back-stack entry; an index past the end returns null.
        Assert.Equal("A", SceneJumpManager.GetPreScene(0));
        Assert.Null(SceneJumpManager.GetPreScene(1));
    }

    [Fact]
    public void AdditiveStacksLikeSingleReplaceDoesNotAndBackReloads()
    {
        Scene("A"); Scene("B"); Scene("C");
        SceneManager.LoadScene("A");
        SceneJumpManager.JumpTo("B", ToSceneMode.Additive);
        Settle();
        // Additive pushed A just as a single jump does, while Replace pushes nothing. So the stack
        // still holds only A, and Replace leaves C as the only loaded scene.
        SceneJumpManager.JumpTo("C", ToSceneMode.Replace);
        Settle();
        Assert.Equal(new[] { "C" }, Loaded());
        Assert.Equal("A", SceneJumpManager.GetPreScene(0));
        Assert.Null(SceneJumpManager.GetPreScene(1));

        _log.Clear();
        SceneJumpManager.Back();
        Settle();
        // Back fires the same callback order as a forward jump, with C leaving and A as the
        // target. It reloads A and pops it from the stack.
        Assert.Equal(new[] { "C.PreLeave", "A.PreJump", "C.PreFreeRes", "C.Leave", "A.Jumped" }, _log);
        Assert.Equal(new[] { "A" }, Loaded());
        Assert.Null(SceneJumpManager.GetPreScene(0));
    }

    [Fact]
    public void KeptScenesStayDisabledScenesComeBackOnBack()
    {
        Scene("A"); Scene("K"); Scene("B"); Scene("C");
        SceneManager.LoadScene("A");
        SceneManager.LoadScene("K", LoadSceneMode.Additive);
        var rootK = Root("K");

        // The array names scenes to keep loaded: K survives while A, not listed, is unloaded.
        SceneJumpManager.JumpTo(new[] { "K" }, "B");
        Settle();
        Assert.Equal(new[] { "K", "B" }, Loaded());
        Assert.Equal("B", SceneJumpManager.current);

        // Left inactive so the test can check, after Back, that it is still off once B is enabled
        // again.
        var off = new GameObject("B-off");
        off.SetActive(false);
        _log.Clear();
        // The first array lists scenes to disable instead of unload, the second lists scenes to
        // keep. B stays loaded but inactive, and K is left untouched.
        SceneJumpManager.JumpTo(new[] { "B" }, new[] { "K" }, "C");
        Settle();
        // Disabling B replaces its PreLeave, PreFreeRes and Leave callbacks with a single Disable.
        Assert.Equal(new[] { "C.PreJump", "B.Disable", "C.Jumped" }, _log);
        Assert.Equal(new[] { "K", "B", "C" }, Loaded());
        Assert.False(Root("B").activeSelf);
        Assert.True(SceneJumpManager.IsSceneDisable("B"));
        Assert.True(rootK.activeSelf);

        _log.Clear();
        SceneJumpManager.Back();
        Settle();
        // Going back to a disabled scene unloads C and enables B instead of reloading it, so B's
        // PreJump and Jumped never fire.
        Assert.Equal(new[] { "C.PreLeave", "C.PreFreeRes", "C.Leave", "B.Enable" }, _log);
        Assert.Equal(new[] { "K", "B" }, Loaded());
        Assert.Equal("B", SceneJumpManager.current);
        Assert.True(Root("B").activeSelf);
        Assert.False(off.activeSelf);
        Assert.Equal("A", SceneJumpManager.GetPreScene(0));

        // back to the unloaded A: a single load once unloaded its companion K too
        SceneJumpManager.Back();
        Settle();
        // A is loaded after K, B is unloaded, and K stays loaded and active.
        Assert.Equal(new[] { "K", "A" }, Loaded());
        Assert.True(rootK.activeSelf);
    }

    [Fact]
    public void OpWaitHoldsPulseResumesCancelStopsAndJumpedWaitKeepsJumping()
    {
        Scene("A"); var b = Scene("B"); var c = Scene("C");
        SceneManager.LoadScene("A");
        SceneJumpOp held = null;
        // Calling Wait inside a callback holds the jump at that stage until Pulse; held keeps the
        // op so the test can release it.
        b.onPreSceneJump = op => { held = op; op.Wait(); };
        SceneJumpManager.JumpTo("B");
        Run(0.5f);
        Assert.Equal("A", SceneJumpManager.current);
        Assert.True(SceneJumpManager.isJumping);
        Assert.Equal(0.1f, held.progress);
        held.Pulse();
        Settle();
        Assert.Equal("B", SceneJumpManager.current);

        // Cancel in the leaving scene's PreLeave aborts the jump, so nothing loads and B remains
        // the only scene.
        b.onPreSceneLeave = op => op.Cancel();
        SceneJumpManager.JumpTo("C");
        Settle();
        Assert.Equal(new[] { "B" }, Loaded());

        b.onPreSceneLeave = null;
        // Jumped runs after current has switched, so while it waits current reads C but isJumping
        // is still true.
        c.onSceneJumped = op => { held = op; op.Wait(); };
        SceneJumpManager.JumpTo("C");
        Run(0.5f);
        Assert.Equal("C", SceneJumpManager.current);
        Assert.True(SceneJumpManager.isJumping);
        held.Pulse();
        Settle();
        // Stack after A, then B, then C: the newest entry, B, is at index 0.
        Assert.Equal(new[] { "A", "B" }, new[] { SceneJumpManager.GetPreScene(1), SceneJumpManager.GetPreScene(0) });

        // a cancelled Back once lost its entry
        c.onPreSceneLeave = op => op.Cancel();
        // A cancelled Back must leave the stack as it was, with B still on top.
        SceneJumpManager.Back();
        Settle();
        Assert.Equal("C", SceneJumpManager.current);
        Assert.Equal("B", SceneJumpManager.GetPreScene(0));
    }

    [Fact]
    public void BackWithEmptyStackDoesNotBlockLaterJumps()
    {
        Scene("A"); Scene("B");
        SceneManager.LoadScene("A");
        // With an empty stack, Back must not leave the manager flagged as jumping, or the JumpTo
        // below would be ignored.
        SceneJumpManager.Back();
        PlayerLoop.Tick(0.02f);
        SceneJumpManager.JumpTo("B");
        Settle();
        Assert.Equal("B", SceneJumpManager.current);
    }

    [Fact]
    public void BackKeepingScenesUnloadsEveryOtherScene()
    {
        Scene("A"); Scene("D1"); Scene("D2"); Scene("B");
        SceneManager.LoadScene("A");
        SceneManager.LoadScene("D1", LoadSceneMode.Additive);
        SceneManager.LoadScene("D2", LoadSceneMode.Additive);
        // All three current scenes are passed as scenes to disable, so they stay loaded and B is
        // appended after them.
        SceneJumpManager.JumpTo(new[] { "A", "D1", "D2" }, null, "B");
        Settle();
        Assert.Equal(new[] { "A", "D1", "D2", "B" }, Loaded());

        _log.Clear();
        // The array names scenes to keep when going back. D1 and D2 are unloaded without any of
        // their callbacks firing, and A, the back target, is enabled rather than reloaded.
        SceneJumpManager.Back(new[] { "A" });
        Settle();
        Assert.Equal(new[] { "A" }, Loaded());
        Assert.Equal(new[] { "B.PreLeave", "B.PreFreeRes", "B.Leave", "A.Enable" }, _log);
        Assert.True(Root("A").activeSelf);
    }

    [Fact]
    public void CommonShowHideSwitchesActiveAndRaisesItsEvents()
    {
        var go = new GameObject("panel");
        var sh = go.AddComponent<CommonShowHide>();
        bool activeInShow = false;
        sh.onShow.AddListener(() => { _log.Add("show"); activeInShow = go.activeSelf; });
        sh.onHide.AddListener(() => _log.Add("hide"));
        // Starting active, the first toggle hides and the second shows. Show on an already shown
        // object still raises onShow.
        sh.AutoChangeState();
        sh.AutoChangeState();
        sh.Show();
        Assert.Equal(new[] { "hide", "show", "show" }, _log);
        // onShow listeners see the object already activated.
        Assert.True(activeInShow);
        Assert.True(go.activeSelf);
    }

    /// <summary>
    /// Coroutine host that logs once the given yield instruction stops holding it.
    /// </summary>
    class Waiter : MonoBehaviour
    {
        public List<string> log;
        public IEnumerator WaitOn(string name, CustomYieldInstruction y)
        {
            yield return y;
            log.Add(name + " resumed");
        }
    }

    [Fact]
    public void AsyncActionBlocksOnlyAfterWaitAndRunsCallbacksOnEachComplete()
    {
        var w = new GameObject().AddComponent<Waiter>();
        w.log = _log;
        var action = new AsyncAction();
        // Wait is called before the coroutine starts so that its yield actually blocks.
        action.Wait();
        w.StartCoroutine(w.WaitOn("action", action));
        Run(0.1f);
        Assert.Empty(_log);
        action.OnCompleted(() => _log.Add("done " + action.value));
        action.Complete(1);
        // Both callbacks run, including the one added after Complete, and both come before the
        // waiting coroutine resumes on the next tick.
        action.OnCompleted(() => _log.Add("late"));
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "done 1", "late", "action resumed" }, _log);
        // CreateNone returns an action that is already completed.
        Assert.True(AsyncAction.CreateNone().completed);
    }

    [Fact]
    public void UIActionOpHoldsUntilPulseOrCancel()
    {
        var w = new GameObject().AddComponent<Waiter>();
        w.log = _log;
        var pulsed = new UIActionOp();
        var canceled = new UIActionOp();
        pulsed.Wait();
        canceled.Wait();
        w.StartCoroutine(w.WaitOn("pulsed", pulsed));
        w.StartCoroutine(w.WaitOn("canceled", canceled));
        Run(0.1f);
        Assert.Empty(_log);
        // Cancel releases a waiting coroutine just as Pulse does, and additionally marks the op
        // cancelled.
        canceled.Cancel();
        PlayerLoop.Tick(0.02f);
        pulsed.Pulse();
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "canceled resumed", "pulsed resumed" }, _log);
        Assert.True(canceled.isCanceled);
        Assert.False(pulsed.isCanceled);
    }

    [Fact]
    public void LuaJumpsAndGoesBackThroughTheBoundManager()
    {
        Scene("A");
        // B gets no config from C#; its config is created and registered by the Lua script below.
        SceneManager.Register("B", () => new GameObject("B-root"));
        SceneManager.LoadScene("A");
        var svr = new LuaSvr();
        svr.init(null, null);
        var L = svr.luaState;
        try
        {
            // doString returns the chunk's last return value, here isJumping, which must be true
            // right after JumpTo.
            Assert.Equal(true, L.doString(@"
                local cfg = SceneConfig()
                cfg.onPreSceneJump = function(op) held = op; op:Wait() end
                cfg.onSceneJumped = function(op) jumped = op.from .. '>' .. op.to end
                SceneJumpManager.RegConfig('B', cfg)
                SceneJumpManager.JumpTo('B', ToSceneMode.Additive)
                return SceneJumpManager.isJumping"));
            // op:Wait() in the Lua PreJump handler holds the jump, so A is still current after
            // half a second.
            Run(0.5f);
            Assert.Equal("A", SceneJumpManager.current);
            L.doString("held:Pulse()");
            Settle();
            // Reads the Lua global that the Jumped handler built from op.from and op.to.
            Assert.Equal("A>B", L["jumped"]);
            Assert.Equal("A", L.doString("return SceneJumpManager.GetPreScene(0)"));
            L.doString("SceneJumpManager.Back()");
            Settle();
            Assert.Equal(new[] { "A" }, Loaded());
            Assert.Equal("A", L.doString("return SceneJumpManager.current"));
        }
        finally
        {
            // Disposing in finally releases the Lua state even when an assertion throws.
            L.Dispose();
        }
    }
}
