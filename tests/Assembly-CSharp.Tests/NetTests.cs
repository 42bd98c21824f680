/*
 * Tests GameClient end to end against GameServer on a loopback socket, checking each kind of frame
 * the server records and each callback the client makes. The first player-loop tick in the
 * constructor sets up UnityThreadRunner, after which client callbacks are expected on the test's
 * own thread as ticks run. GameClient.active is shared, so Dispose shuts it down before the server
 * and the harness are disposed. Helpers connect, log on and filter server frames by type.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using NetEngine.io;
using NetEngine.session;
using UnityEngine;
using Xunit;

/// <summary>
/// GameClient against the stand-in game server on 127.0.0.1: real sockets, callbacks reaching the
/// test's thread through UnityThreadRunner as the player loop ticks.
/// </summary>
public class NetTests : EngineTest
{
    /// <summary>
    /// Created with port 0; the port actually used is read from server.port.
    /// </summary>
    readonly GameServer server = new GameServer(0);
    /// <summary>
    /// The shared client instance, configured again for each test's server.
    /// </summary>
    readonly GameClient client = GameClient.active;
    /// <summary>
    /// Kept so tests can check that callbacks arrive on this thread and not on a socket thread.
    /// </summary>
    readonly int mainThread = Thread.CurrentThread.ManagedThreadId;

    public NetTests()
    {
        // The first frame runs UnityThreadRunner's [RuntimeInitializeOnLoadMethod]: it makes the
        // runner and takes this thread as Unity's.
        PlayerLoop.Tick(0.02f);
        // Configured after the first tick, so the runner exists before any connection work.
        client.Config("127.0.0.1", server.port);
    }

    public override void Dispose()
    {
        client.ShutDown();
        server.Dispose();
        base.Dispose();
    }

    static byte[] B(string s) { return Encoding.UTF8.GetBytes(s); }
    static string S(byte[] b) { return b == null ? null : Encoding.UTF8.GetString(b); }

    void Connect()
    {
        bool? ok = null;
        client.Connect((success, err) => ok = success);
        Until(() => ok != null, "connect");
        Assert.True(ok.Value);
    }

    /// <summary>
    /// Logon echoes its payload; the returned id is the one the server assigned, which later frames
    /// are expected to carry.
    /// </summary>
    int ConnectAndLogon()
    {
        Connect();
        byte[] reply = null;
        client.Logon(B("hello"), r => reply = r);
        Until(() => reply != null, "logon");
        Assert.Equal("hello", S(reply));
        return server.lastUserId;
    }

    /// <summary>
    /// Filters all frames the server received down to one type.
    /// </summary>
    GameServer.Frame[] Frames(byte type) { return server.Frames().Where(f => f.type == type).ToArray(); }

    [Fact]
    public void ConnectLogonRequestAndShutDown()
    {
        int connectThread = 0;
        bool? ok = null;
        client.Connect((success, err) => { ok = success; connectThread = Thread.CurrentThread.ManagedThreadId; });
        Until(() => ok != null, "connect");
        Assert.True(ok.Value);
        Assert.Equal(mainThread, connectThread);
        Assert.True(client.isConnected);

        byte[] logon = null;
        client.Logon(B("hello"), r => logon = r);
        Until(() => logon != null, "logon");
        Assert.Equal("hello", S(logon));

        // The echo reply is held so the request can be seen pending before it completes.
        server.Hold("echo");
        byte[] reply = null;
        int replyThread = 0;
        int idx = client.SendRequest("echo", B("data"), r => { reply = r; replyThread = Thread.CurrentThread.ManagedThreadId; });
        Assert.True(client.IsPending(idx));
        Until(() => Frames(GameServer.Request).Length == 1, "request at the server");
        server.ReleaseHeld();
        Until(() => reply != null, "reply");
        Assert.Equal("data", S(reply));
        Assert.Equal(mainThread, replyThread);
        Assert.False(client.IsPending(idx));
        var request = Frames(GameServer.Request).Single();
        // The request frame carries the op code, the index SendRequest returned and the logged-on
        // user id.
        Assert.Equal(("echo", idx, server.lastUserId), (request.opCode, request.msgIdx, request.userId));

        client.ShutDown();
        Assert.False(client.isConnected);
        // After ShutDown, SendRequest returns 0 instead of an index.
        Assert.Equal(0, client.SendRequest("echo", B("x"), r => reply = r));
        Until(() => server.connectionCount == 0, "the server to see the close");
    }

    [Fact]
    public void ConnectToAClosedPortFailsOnTheMainThread()
    {
        // The server is closed first, so the connect attempt fails, yet the callback still comes
        // on the main thread with an error text.
        server.Dispose();
        int connectThread = 0;
        bool? ok = null;
        string error = null;
        client.Connect((success, err) => { ok = success; error = err; connectThread = Thread.CurrentThread.ManagedThreadId; });
        Until(() => ok != null, "connect");
        Assert.False(ok.Value);
        Assert.NotNull(error);
        Assert.Equal(mainThread, connectThread);
        Assert.False(client.isConnected);
    }

    /// <summary>Publish once lost its message, threw in the sender and took the queued batch down with it.</summary>
    [Fact]
    public void SubscribePublishRoomMsgAndUnsubscribeReachTheServer()
    {
        int uid = ConnectAndLogon();
        client.Subscribe("news");
        client.Publish("news", B("extra"));
        client.SendRoomMsg(7, 0, true, B("hi room"));
        client.Unsubscribe("news");
        // Only the last of the four frames is awaited; the assertions below expect the earlier
        // ones to have arrived by then.
        Until(() => Frames(GameServer.Unsubscribe).Length == 1, "unsubscribe");

        Assert.Equal("news", Frames(GameServer.Subscribe).Single().topic);
        var publish = Frames(GameServer.Publish).Single();
        // The client fills in both senderID and userId of a publish from the logged-on user.
        Assert.Equal(("news", "extra", uid, uid), (publish.topic, S(publish.message), publish.senderID, publish.userId));
        var room = Frames(GameServer.RoomMsg).Single();
        // The room message carries the room, this user as sender and receiver 0 as given.
        Assert.Equal((7, uid, 0, "\u0001", "hi room"), (room.roomID, room.senderID, room.receiverID, room.opCode, S(room.message)));
        Assert.Equal("news", Frames(GameServer.Unsubscribe).Single().topic);
    }

    [Fact]
    public void PingSetsLatencyFromThePong()
    {
        Connect();
        // The server waits 100 ms before answering the ping.
        server.pongDelayMs = 100;
        float? heard = null;
        client.RegPongListener(l => heard = l);
        client.Ping();
        Until(() => heard != null, "pong");
        // The listener receives the same value the client stores as latency.
        Assert.Equal(client.latency, heard.Value);
        Assert.InRange(heard.Value, 0.049f, 1f);
    }

    [Fact]
    public void ServerPushRoomMsgAndKickReachTheListeners()
    {
        int uid = ConnectAndLogon();
        string pushed = null;
        int pushThread = 0;
        client.RegServerPushListener((op, data) => { pushed = S(data); pushThread = Thread.CurrentThread.ManagedThreadId; });
        server.PushRequest("notice", B("server says"));
        Until(() => pushed != null, "push");
        Assert.Equal("server says", pushed);
        Assert.Equal(mainThread, pushThread);
        // The client answers a server push with a Response frame.
        Until(() => Frames(GameServer.Response).Length == 1, "the push's acknowledgement");

        string roomText = null;
        int roomID = 0, senderID = 0;
        client.RegRoomMsgListener((r, s, d) => { roomID = r; senderID = s; roomText = S(d); });
        // Room 5, sender 77, sent to this user.
        server.PushRoomMsg(5, 77, uid, B("room says"));
        Until(() => roomText != null, "room message");
        Assert.Equal((5, 77, "room says"), (roomID, senderID, roomText));

        string kicked = null;
        client.RegKickDownListener(p => kicked = S(p));
        server.Kick(B("bye"));
        Until(() => kicked != null, "kick");
        Assert.Equal("bye", kicked);
        // A kick also leaves the client disconnected.
        Assert.False(client.isConnected);
    }

    /// <summary>The new connection's sender once wrote user id 0 over every message.</summary>
    [Fact]
    public void ReconnectAfterTheServerDropsTheConnectionKeepsTheUserId()
    {
        int uid = ConnectAndLogon();
        bool broken = false;
        client.RegConnectionBroken(() => broken = true);
        server.DropConnections();
        Until(() => broken, "connection broken");
        Assert.False(client.isConnected);

        Connect();
        byte[] reply = null;
        client.SendRequest("again", B("after"), r => reply = r);
        Until(() => reply != null, "reply after reconnect");
        Assert.Equal("after", S(reply));
        // The request on the new connection carries the old user id without another Logon.
        Assert.Equal(uid, Frames(GameServer.Request).Single().userId);
    }

    [Fact]
    public void CancelDropsAWaiterOrAQueuedCompletionAndPauseHoldsCompletions()
    {
        ConnectAndLogon();
        server.Hold("slow");
        int slowCalls = 0;
        int slow = client.SendRequest("slow", B("late"), r => slowCalls++);
        Until(() => Frames(GameServer.Request).Length == 1, "the held request");
        // Cancel succeeds once for a pending request; the second call finds nothing to drop.
        Assert.True(client.Cancel(slow));
        Assert.False(client.IsPending(slow));
        Assert.False(client.Cancel(slow));
        // The held reply arrives after the cancel and must not call back; slowCalls stays 0.
        server.ReleaseHeld();

        // While paused, completions are queued rather than run.
        client.Pause();
        string a = null, b = null;
        client.SendRequest("a", B("A"), r => a = S(r));
        int bIdx = client.SendRequest("b", B("B"), r => b = S(r));
        // b's reply has arrived once it is no longer pending, and Cancel then removes its queued
        // completion.
        Until(() => !client.IsPending(bIdx) && client.Cancel(bIdx), "b's completion queued");
        Run(0.1f);
        Assert.Null(a);
        // Resume runs a's queued completion; b's was dropped and never runs.
        client.Resume();
        Until(() => a != null, "a after resume");
        Assert.Equal("A", a);
        Run(0.1f);
        Assert.Null(b);
        Assert.Equal(0, slowCalls);
    }

    /// <summary>A timed-out waiter once stayed registered, so the late reply called back a second time.</summary>
    [Fact]
    public void RequestWithoutReplyTimesOutOnce()
    {
        ConnectAndLogon();
        server.Hold("slow");
        int calls = 0;
        byte[] last = B("unset");
        int idx = client.SendRequest("slow", B("late"), r => { calls++; last = r; });
        client.AddWaitSeconds(idx, -7); // the 8 s wait, shortened to about one second
        client.AddWaitSeconds(idx, 2); // then put off to about three: the earlier deadline once still fired
        var clock = Stopwatch.StartNew();
        Until(() => calls > 0, "timeout");
        // The wait ends after the second deadline, not the first; the timeout calls back once with
        // null.
        Assert.InRange(clock.Elapsed.TotalSeconds, 1.5, 9);
        Assert.Null(last);
        Assert.False(client.IsPending(idx));

        server.ReleaseHeld();
        byte[] next = null;
        client.SendRequest("echo", B("next"), r => next = r);
        Until(() => next != null, "the next reply");
        // The late reply to the held request arrives before the next reply but does not call back
        // again.
        Assert.Equal(1, calls);
    }

    /// <summary>
    /// The request was once queued before its waiter was registered, so a fast reply could be
    /// dropped as unknown. The hook holds the registering thread a moment and sees whether the
    /// sender already sent the request.
    /// </summary>
    [Fact]
    public void RequestIsNotSentBeforeItsWaiterIsRegistered()
    {
        ConnectAndLogon();
        // The next request takes the index after the logon's.
        int next = Frames(GameServer.LogonRequest).Single().msgIdx + 1;
        var sent = new ManualResetEventSlim();
        bool armed = true, sentEarly = false;
        // Threaded log hook: seeing the waiter being registered, it holds that thread up to 250
        // ms. The send log shows up in that time only if the sender already had the request.
        Application.LogCallback hook = (message, stack, type) =>
        {
            if (message.EndsWith("Begin send message " + next)) sent.Set();
            else if (armed && message.EndsWith("Add to response callback : " + next)) { armed = false; sentEarly = sent.Wait(250); }
        };
        Application.logMessageReceivedThreaded += hook;
        byte[] reply = null;
        try
        {
            client.SendRequest("echo", B("fast"), r => reply = r);
            Until(() => reply != null, "reply");
        }
        finally { Application.logMessageReceivedThreaded -= hook; }
        // armed false proves the registration message was seen, so sentEarly false is a real
        // result.
        Assert.False(armed);
        Assert.False(sentEarly);
        Assert.Equal("fast", S(reply));
    }

    [Fact]
    public void PublishPushedByTheServerReachesTheWorkersListener()
    {
        // A separate ChannelMainWorker connects to the same server, outside GameClient.
        var worker = new ChannelMainWorker();
        worker.Config("127.0.0.1", server.port);
        bool? ok = null;
        worker.Start((success, err) => ok = success);
        // Waits until the server also sees the connection, so the push below has somewhere to go.
        Until(() => ok == true && server.connectionCount == 1, "connect");
        Publish got = null;
        worker.RegServerPublishListener(p => got = p);
        try
        {
            server.PushPublish(42, 9L, "news", B("pub"));
            Until(() => got != null, "publish");
        }
        finally { worker.Disconnect(); }
        // The topic arrives as bytes and is turned back into text with BinUtils.fromBytes.
        Assert.Equal((42, 9L, "news", "pub"), (got.senderID, got.sequence, NetEngine.BinUtils.fromBytes(got.topic), S(got.message)));
    }
}
