using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class UtilityTests : EngineTest
{
    readonly List<(string message, LogType type)> logs = new List<(string, LogType)>();
    void OnLog(string message, string stack, LogType type) { logs.Add((message, type)); }
    public UtilityTests() { Application.logMessageReceived += OnLog; }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    [Fact]
    public void InputEventManagerRunsEachRegisteredActionOncePerKeyPress()
    {
        int space = 0, ret = 0;
        Action onSpace = () => space++;
        InputEventManager.Reg(KeyCode.Space, onSpace);
        InputEventManager.Reg(KeyCode.Space, onSpace);
        InputEventManager.Reg(KeyCode.Return, () => ret++);
        Input.SetKey(KeyCode.Space, true);
        Run(0.1f);
        Assert.Equal((1, 0), (space, ret));

        Input.SetKey(KeyCode.Space, false);
        InputEventManager.Unreg(KeyCode.Space, onSpace);
        InputEventManager.Unreg(KeyCode.Escape, onSpace);
        Input.SetKey(KeyCode.Space, true);
        Input.SetKey(KeyCode.Return, true);
        Run(0.1f);
        Assert.Equal((1, 1), (space, ret));
    }

    [Fact]
    public void BattleTimerTicksOnItsIntervalSkipsPausedTicksAndStops()
    {
        var timer = BattleTimer.CreateInstance();
        Assert.Same(timer, BattleTimer.CreateInstance());
        Assert.Same(timer, BattleTimer.Instance);
        int ticks = 0;
        timer.onTick = () => ticks++;
        timer.Setup(0.5f);
        timer.StartTick();
        timer.StartTick();
        Run(1.1f);
        Assert.Equal(2, ticks);

        timer.isPaused = true;
        Run(1f);
        Assert.Equal(2, ticks);
        timer.isPaused = false;
        Run(0.5f);
        Assert.Equal(3, ticks);

        timer.Stop();
        Run(1f);
        Assert.Equal(3, ticks);
    }

    [Fact]
    public void ZipUtilRoundTripsZipAndReadsGzip()
    {
        byte[] text = Encoding.UTF8.GetBytes("héllo héllo héllo héllo");
        byte[] zipped = ZipUtil.Compress(text);
        Assert.Equal(new byte[] { 0x50, 0x4B }, new[] { zipped[0], zipped[1] });
        Assert.Equal(text, ZipUtil.Decompress(zipped));

        var gz = new MemoryStream();
        using (var g = new GZipStream(gz, CompressionMode.Compress)) g.Write(text, 0, text.Length);
        Assert.Equal("héllo héllo héllo héllo", ZipUtil.DecompressToString(gz.ToArray(), "utf-8"));
    }

    [Fact]
    public void ZipUtilCompressLogsAndReturnsNullOnFailure()
    {
        Assert.Null(ZipUtil.Compress(null));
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
        Assert.Empty(d["c"]);
        Assert.True(d.ContainsKey("c"));
    }
}
