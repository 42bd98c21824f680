using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class UtilityTests : EngineTest
{
    /// <summary>
    /// Every log message raised while the test runs is kept here so tests can assert what was
    /// logged and at which level.
    /// </summary>
    readonly List<(string message, LogType type)> logs = new List<(string, LogType)>();
    void OnLog(string message, string stack, LogType type) { logs.Add((message, type)); }
    public UtilityTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        // The log event is static, so this handler is removed before teardown; otherwise it would
        // keep collecting messages into this finished test's list.
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    [Fact]
    public void InputEventManagerRunsEachRegisteredActionOncePerKeyPress()
    {
        int space = 0, ret = 0;
        Action onSpace = () => space++;
        InputEventManager.Reg(KeyCode.Space, onSpace);
        // Registering the same action twice still runs it once per press, and the single Unreg
        // below removes it entirely.
        InputEventManager.Reg(KeyCode.Space, onSpace);
        InputEventManager.Reg(KeyCode.Return, () => ret++);
        Input.SetKey(KeyCode.Space, true);
        // The key stays held for the whole 0.1 s, yet each action runs once: handlers fire on the
        // press, not on every frame.
        Run(0.1f);
        Assert.Equal((1, 0), (space, ret));

        // Releasing first makes the next SetKey a new press.
        Input.SetKey(KeyCode.Space, false);
        InputEventManager.Unreg(KeyCode.Space, onSpace);
        // Removing an action from a key it was never registered on must not throw.
        InputEventManager.Unreg(KeyCode.Escape, onSpace);
        Input.SetKey(KeyCode.Space, true);
        Input.SetKey(KeyCode.Return, true);
        Run(0.1f);
        Assert.Equal((1, 1), (space, ret));

        // A handler may drop itself while its key is handled.
        Input.SetKey(KeyCode.Space, false);
        Action once = null;
        // Declared as null first so the lambda can refer to itself when it removes itself.
        once = () => { space++; InputEventManager.Unreg(KeyCode.Space, once); };
        InputEventManager.Reg(KeyCode.Space, once);
        InputEventManager.Reg(KeyCode.Space, onSpace);
        Input.SetKey(KeyCode.Space, true);
        Run(0.1f);
        // 1 + once + onSpace = 3, so removal during dispatch does not skip the handler registered
        // after it.
        Assert.Equal(3, space);
    }

    [Fact]
    public void BattleTimerTicksOnItsIntervalSkipsPausedTicksAndStops()
    {
        var timer = BattleTimer.CreateInstance();
        // CreateInstance returns the existing instance instead of making a second one.
        Assert.Same(timer, BattleTimer.CreateInstance());
        Assert.Same(timer, BattleTimer.Instance);
        int ticks = 0;
        timer.onTick = () => ticks++;
        timer.Setup(0.5f);
        timer.StartTick();
        // A second StartTick must not start a second tick stream.
        timer.StartTick();
        Run(1.1f);
        // With a 0.5 s interval, 1.1 s gives ticks at 0.5 and 1.0.
        Assert.Equal(2, ticks);

        timer.isPaused = true;
        Run(1f);
        Assert.Equal(2, ticks);
        timer.isPaused = false;
        // Only one tick after resuming, so ticks due while paused are dropped, not queued.
        Run(0.5f);
        Assert.Equal(3, ticks);

        timer.Stop();
        Run(1f);
        Assert.Equal(3, ticks);
    }

    [Fact]
    public void ZipUtilRoundTripsZipAndReadsGzip()
    {
        // The repeated text with a two-byte UTF-8 character checks both compression and byte-exact
        // decoding.
        byte[] text = Encoding.UTF8.GetBytes("héllo héllo héllo héllo");
        byte[] zipped = ZipUtil.Compress(text);
        // The first two bytes are the ZIP signature, so Compress writes a zip archive rather than
        // raw gzip.
        Assert.Equal(new byte[] { 0x50, 0x4B }, new[] { zipped[0], zipped[1] });
        Assert.Equal(text, ZipUtil.Decompress(zipped));

        var gz = new MemoryStream();
        using (var g = new GZipStream(gz, CompressionMode.Compress)) g.Write(text, 0, text.Length);
        // Decompress also accepts gzip input and decodes it with the named encoding.
        Assert.Equal("héllo héllo héllo héllo", ZipUtil.DecompressToString(gz.ToArray(), "utf-8"));
    }

    [Fact]
    public void ZipUtilCompressLogsAndReturnsNullOnFailure()
    {
        Assert.Null(ZipUtil.Compress(null));
        // Compress catches the failure, logs exactly one exception and returns null instead of
        // throwing.
        Assert.Equal(LogType.Exception, Assert.Single(logs).type);
    }

    [Fact]
    public void MultiKeyDictionaryIndexerAddsTheFirstKeyAndContainsKeyNeedsBoth()
    {
        var d = new MultiKeyDictionary<string, int, string>();
        d["a"][1] = "x";
        Assert.Equal("x", d["a"][1]);
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
        Assert.False(d.ContainsKey("b", 1));
        Assert.False(d.ContainsKey("b"));
        // Reading an unknown first key creates an empty inner dictionary, so afterwards
        // ContainsKey("c") is true.
        Assert.Empty(d["c"]);
        Assert.True(d.ContainsKey("c"));
    }

    [Fact]
    public void BatteryDetectReportsChangesOnItsInterval()
    {
        var go = new GameObject("battery");
        // The object stays inactive until the callback and battery values are set, so the report
        // made on activation is captured.
        go.SetActive(false);
        var detect = go.AddComponent<BatteryDetect>();
        var seen = new List<(float, BatteryStatus)>();
        detect.onUpdate = (l, s) => seen.Add((l, s));
        detect.intervalSeconds = 1f;
        SystemInfo.batteryLevel = 0.5f;
        SystemInfo.batteryStatus = BatteryStatus.Discharging;
        go.SetActive(true);
        Assert.Equal(new[] { (0.5f, BatteryStatus.Discharging) }, seen);
        SystemInfo.batteryLevel = 0.4f;
        Run(0.5f);
        Assert.Single(seen);
        // 0.5 + 0.6 = 1.1 s passes the 1 s interval, giving the second report.
        Run(0.6f);
        Assert.Equal((0.4f, BatteryStatus.Discharging), seen[1]);
        SystemInfo.batteryStatus = BatteryStatus.Charging;
        Run(1f);
        Run(1f);
        // Two more intervals add one entry only: unchanged readings are not reported.
        Assert.Equal(new[] { (0.5f, BatteryStatus.Discharging), (0.4f, BatteryStatus.Discharging), (0.4f, BatteryStatus.Charging) }, seen);
    }

    [Fact]
    public void NetworkReachableDetectReportsChangesEverySecondUntilDestroyed()
    {
        var go = new GameObject("net");
        go.SetActive(false);
        var detect = go.AddComponent<NetworkReachableDetect>();
        var seen = new List<NetworkReachability>();
        detect.onNetworkChanged = r => seen.Add(r);
        go.SetActive(true);
        try
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            Run(0.5f);
            // The first report is the reachability read on activation; the change to NotReachable
            // waits for the next one-second poll.
            Assert.Equal(NetworkReachability.ReachableViaLocalAreaNetwork, Assert.Single(seen));
            Run(0.6f);
            Assert.Equal(NetworkReachability.NotReachable, seen[1]);
            Run(2f);
            // No change during those 2 s, so nothing more is reported.
            Assert.Equal(2, seen.Count);
            UnityEngine.Object.Destroy(go);
            Run(0.1f);
            // Destroying the object clears the callback.
            Assert.Null(detect.onNetworkChanged);
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Fact]
    public void EventReceiverCallsOnKeybackWhenEscapeIsReleased()
    {
        new GameObject("events").AddComponent<EventReceiver>();
        int back = 0;
        EventReceiver.onKeyback = () => back++;
        try
        {
            Input.SetKey(KeyCode.Escape, true);
            Run(0.1f);
            Assert.Equal(0, back);
            Input.SetKey(KeyCode.Escape, false);
            Run(0.1f);
            // The callback fires on release, not while Escape is held.
            Assert.Equal(1, back);
        }
        finally { EventReceiver.onKeyback = null; }
    }

    [Fact]
    public void FPSPrinterShowsFramesPerSecondAndQuitsOnEscape()
    {
        new GameObject("fps").AddComponent<FPSPrinter>();
        Run(0.5f);
        // Before a full second has passed the count is 0, and 1000 / 0 in float arithmetic gives
        // Infinity.
        Assert.Equal(new[] { "FPS = 0", "fms = Infinity" }, GUILayout.texts);
        Run(1f);
        // 50 frames in one second at 0.02 s per frame; 1000 / 50 = 20 ms per frame.
        Assert.Equal(new[] { "FPS = 50", "fms = 20" }, GUILayout.texts);
        Assert.Equal(Color.black, GUI.color);
        Assert.Equal(30, GUI.skin.label.fontSize);
        Assert.DoesNotContain(("Quit", LogType.Log), logs);
        Input.SetKey(KeyCode.Escape, true);
        Run(0.02f);
        Assert.Contains(("Quit", LogType.Log), logs);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MainThreadRunnerRunsQueuedActionsAndCoroutines()
    {
        var order = new List<string>();
        var t = new Thread(() => { MainThreadRunner.Run(() => order.Add("a")); MainThreadRunner.Run(() => throw new InvalidOperationException("x")); MainThreadRunner.Run(() => order.Add("b")); });
        t.Start(); t.Join();
        // Queued actions do not run until CheckInstance creates the runner.
        PlayerLoop.Tick(0.02f);
        Assert.Empty(order);
        MainThreadRunner.CheckInstance();
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "a", "b" }, order);
        // The throwing action is logged as an exception and does not stop "b" from running.
        Assert.Contains(("System.InvalidOperationException: x", LogType.Exception), logs);
        MainThreadRunner.RunOnNextFrame(() => order.Add("next"));
        // RunOnNextFrame never runs the action immediately.
        Assert.Equal(2, order.Count);
        PlayerLoop.Tick(0.02f);
        Assert.Equal("next", order[2]);
        MainThreadRunner.RunCoroutine(Loop(order));
        PlayerLoop.Tick(0.02f, 3);
        MainThreadRunner.StopAllCoroutine();
        int n = order.Count;
        PlayerLoop.Tick(0.02f, 3);
        Assert.Equal(n, order.Count);
    }
    static IEnumerator Loop(List<string> order) { for (;;) { order.Add("loop"); yield return null; } }

    [Fact]
    public void AsyncOpResumesAWaitingCoroutineAndFiresOnCompletedOnce()
    {
        var op = new AsyncOp();
        int fired = 0; bool resumed = false;
        op.onCompleted = () => fired++;
        MainThreadRunner.RunCoroutine(Wait(op, () => resumed = true));
        Run(0.1f);
        Assert.False(resumed);
        // The value is set before completed, so the resumed coroutine sees it.
        op.value = 7;
        op.completed = true;
        // Setting completed a second time must not fire onCompleted again.
        op.completed = true;
        Run(0.04f);
        Assert.True(resumed);
        Assert.Equal(1, fired);
    }
    static IEnumerator Wait(AsyncOp op, Action done) { yield return op; done(); }

    [Fact]
    public void GameObjectUtilsSetLayerReachesInactiveDescendants()
    {
        LayerMask.SetLayerName(9, "Battle");
        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.SetParent(root.transform);
        var grandchild = new GameObject("grandchild");
        grandchild.transform.SetParent(child.transform);
        // The inactive child checks that SetLayer reaches inactive descendants too.
        child.SetActive(false);
        GameObjectUtils.SetLayer(root, "Battle");
        Assert.Equal(new[] { 9, 9, 9 }, new[] { root.layer, child.layer, grandchild.layer });
        // 1 << 9 | 1 is 513, which includes bit 9; 1 << 8 is 256, which does not.
        Assert.True(CoreUtils.IsLayerInMask(9, 1 << 9 | 1));
        Assert.False(CoreUtils.IsLayerInMask(9, 1 << 8));
    }

    [Fact]
    public void CoreUtilsFormatsTimesFromTheEpochAndFindsObjects()
    {
        // 90000 s is 25 h, so one day and one hour after the epoch; the expected string holds only
        // if the seconds are read as UTC.
        Assert.Equal("1970-01-02 01:00", CoreUtils.FormatTimeFromSeconds(90000, "yyyy-MM-dd HH:mm"));
        Assert.Equal("a-b", CoreUtils.Format("{0}-{1}", "a", "b"));
        // Only the whole-hour part of the local offset is kept, so +5:30 gives 5.
        Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours, CoreUtils.systemTimeZone);
        var detect = new GameObject("d").AddComponent<BatteryDetect>();
        Assert.Equal(new UnityEngine.Object[] { detect }, CoreUtils.FindObjectsOfTypeAll(typeof(BatteryDetect)));
    }
}
