// Stand-in for the game server that NetEngine's client talks to: TCP on 127.0.0.1, frames of an
// int32 big-endian length followed by [type byte][int32 userId][int32 msgIdx] and the payload of
// that type as the client's MessageFactory lays it out. Started in-process by tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers LogonRequest with a LogonReply carrying a new user id (the logon data echoed), each
/// Request with a Response of the same msgIdx (the request's message echoed), Ping with Pong (the
/// ping's sequence and timestamp echoed), and acknowledges Subscribe, Unsubscribe, Publish and
/// RoomMsg with an empty Response of their msgIdx. A test can hold the replies to an opcode,
/// push a Request, RoomMsg or Publish, kick with a LogoutRequest, or drop every connection.
/// Every frame read is kept in <see cref="Frames"/>.
/// </summary>
public sealed class GameServer : IDisposable
{
    public const byte LogonRequest = 1, LogonReply = 2, LogoutRequest = 3, LogoutReply = 4, Request = 5, Response = 6,
        Publish = 7, Subscribe = 8, Unsubscribe = 9, RoomMsg = 10, Ping = 11, Pong = 12;

    static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");

    /// <summary>One frame as read, with its type's fields taken out of the payload.</summary>
    public sealed class Frame
    {
        public byte type;
        public int userId;
        public int msgIdx;
        public byte[] payload;
        /// <summary>Request's opcode; RoomMsg's opcode bytes as Latin-1.</summary>
        public string opCode;
        /// <summary>Publish, Subscribe and Unsubscribe.</summary>
        public string topic;
        /// <summary>Request, Publish and RoomMsg.</summary>
        public byte[] message;
        public int roomID, senderID, receiverID;
    }

    sealed class Connection
    {
        public TcpClient client;
        public NetworkStream stream;
        public int userId;
    }

    readonly TcpListener _listener;
    readonly List<Connection> _connections = new List<Connection>();
    readonly List<Frame> _frames = new List<Frame>();
    readonly HashSet<string> _heldOpCodes = new HashSet<string>();
    readonly List<KeyValuePair<Connection, Frame>> _held = new List<KeyValuePair<Connection, Frame>>();
    int _nextUserId = 1000;
    int _pushIdx = 100;
    volatile bool _stopped;

    /// <summary>The port listened on (a free one when 0 was asked).</summary>
    public readonly int port;

    /// <summary>Milliseconds the server waits before answering a Ping.</summary>
    public volatile int pongDelayMs;

    public GameServer(int port)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        this.port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.accept" }.Start();
    }

    public Frame[] Frames()
    {
        lock (_frames) return _frames.ToArray();
    }

    /// <summary>The user id the last LogonReply carried.</summary>
    public int lastUserId
    {
        get { return Volatile.Read(ref _nextUserId); }
    }

    public int connectionCount
    {
        get { lock (_connections) return _connections.Count; }
    }

    /// <summary>Requests with this opcode get no Response until <see cref="ReleaseHeld"/>.</summary>
    public void Hold(string opCode)
    {
        lock (_held) _heldOpCodes.Add(opCode);
    }

    /// <summary>Sends the Responses held back so far and stops holding.</summary>
    public void ReleaseHeld()
    {
        List<KeyValuePair<Connection, Frame>> held;
        lock (_held)
        {
            held = new List<KeyValuePair<Connection, Frame>>(_held);
            _held.Clear();
            _heldOpCodes.Clear();
        }
        foreach (var h in held) Send(h.Key, Response, h.Value.msgIdx, h.Value.message);
    }

    /// <summary>Pushes a Request to every connection: [opcode length byte][opcode][message].</summary>
    public void PushRequest(string opCode, byte[] message)
    {
        byte[] op = Latin1.GetBytes(opCode);
        var body = new MemoryStream();
        body.WriteByte((byte)op.Length);
        body.Write(op, 0, op.Length);
        body.Write(message, 0, message.Length);
        SendAll(Request, body.ToArray());
    }

    /// <summary>Pushes a RoomMsg: [roomID][senderID][receiverID][opcode length byte 0][message].</summary>
    public void PushRoomMsg(int roomID, int senderID, int receiverID, byte[] message)
    {
        var body = new MemoryStream();
        WriteInt(body, roomID);
        WriteInt(body, senderID);
        WriteInt(body, receiverID);
        body.WriteByte(0);
        body.Write(message, 0, message.Length);
        SendAll(RoomMsg, body.ToArray());
    }

    /// <summary>Pushes a Publish: [senderID][int64 sequence][int16 topic length][topic][message].</summary>
    public void PushPublish(int senderID, long sequence, string topic, byte[] message)
    {
        byte[] t = Latin1.GetBytes(topic);
        var body = new MemoryStream();
        WriteInt(body, senderID);
        WriteLong(body, sequence);
        body.WriteByte((byte)(t.Length >> 8));
        body.WriteByte((byte)t.Length);
        body.Write(t, 0, t.Length);
        body.Write(message, 0, message.Length);
        SendAll(Publish, body.ToArray());
    }

    /// <summary>Kicks every connection with a LogoutRequest carrying <paramref name="payload"/>.</summary>
    public void Kick(byte[] payload)
    {
        SendAll(LogoutRequest, payload);
    }

    /// <summary>Closes every connection, as a server going away would.</summary>
    public void DropConnections()
    {
        Connection[] all;
        lock (_connections)
        {
            all = _connections.ToArray();
            _connections.Clear();
        }
        foreach (var c in all) c.client.Close();
    }

    public void Dispose()
    {
        _stopped = true;
        _listener.Stop();
        DropConnections();
    }

    void AcceptLoop()
    {
        while (!_stopped)
        {
            TcpClient client;
            try { client = _listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            var c = new Connection { client = client, stream = client.GetStream() };
            lock (_connections) _connections.Add(c);
            new Thread(() => ReadLoop(c)) { IsBackground = true, Name = "GameServer.read" }.Start();
        }
    }

    void ReadLoop(Connection c)
    {
        try
        {
            var head = new byte[4];
            while (!_stopped && ReadFully(c.stream, head))
            {
                var body = new byte[ReadInt(head, 0)];
                if (!ReadFully(c.stream, body)) break;
                Frame f = Parse(body);
                lock (_frames) _frames.Add(f);
                Answer(c, f);
            }
        }
        catch (Exception) { }
        lock (_connections) _connections.Remove(c);
        c.client.Close();
    }

    void Answer(Connection c, Frame f)
    {
        switch (f.type)
        {
            case LogonRequest:
                c.userId = Interlocked.Increment(ref _nextUserId);
                Send(c, LogonReply, f.msgIdx, f.payload);
                break;
            case Request:
                lock (_held)
                {
                    if (_heldOpCodes.Contains(f.opCode))
                    {
                        _held.Add(new KeyValuePair<Connection, Frame>(c, f));
                        return;
                    }
                }
                Send(c, Response, f.msgIdx, f.message);
                break;
            case Ping:
                if (pongDelayMs > 0) Thread.Sleep(pongDelayMs);
                Send(c, Pong, f.msgIdx, f.payload);
                break;
        }
    }

    static Frame Parse(byte[] body)
    {
        var f = new Frame { type = body[0], userId = ReadInt(body, 1), msgIdx = ReadInt(body, 5) };
        f.payload = new byte[body.Length - 9];
        Array.Copy(body, 9, f.payload, 0, f.payload.Length);
        byte[] p = f.payload;
        switch (f.type)
        {
            case Request:
                f.opCode = Latin1.GetString(p, 1, p[0]);
                f.message = Tail(p, 1 + p[0]);
                break;
            case Subscribe:
            case Unsubscribe:
                f.topic = Latin1.GetString(p);
                break;
            case Publish:
                f.senderID = ReadInt(p, 0);
                int topicLength = (p[12] << 8) | p[13];
                f.topic = Latin1.GetString(p, 14, topicLength);
                f.message = Tail(p, 14 + topicLength);
                break;
            case RoomMsg:
                f.roomID = ReadInt(p, 0);
                f.senderID = ReadInt(p, 4);
                f.receiverID = ReadInt(p, 8);
                f.opCode = Latin1.GetString(p, 13, p[12]);
                f.message = Tail(p, 13 + p[12]);
                break;
        }
        return f;
    }

    void SendAll(byte type, byte[] payload)
    {
        Connection[] all;
        lock (_connections) all = _connections.ToArray();
        foreach (var c in all) Send(c, type, Interlocked.Increment(ref _pushIdx), payload);
    }

    static void Send(Connection c, byte type, int msgIdx, byte[] payload)
    {
        var frame = new MemoryStream();
        WriteInt(frame, 9 + payload.Length);
        frame.WriteByte(type);
        WriteInt(frame, c.userId);
        WriteInt(frame, msgIdx);
        frame.Write(payload, 0, payload.Length);
        try
        {
            lock (c) c.stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    static bool ReadFully(Stream s, byte[] buf)
    {
        for (int n = 0; n < buf.Length;)
        {
            int r = s.Read(buf, n, buf.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    static byte[] Tail(byte[] p, int from)
    {
        var t = new byte[p.Length - from];
        Array.Copy(p, from, t, 0, t.Length);
        return t;
    }

    static int ReadInt(byte[] b, int at)
    {
        return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
    }

    static void WriteInt(Stream s, int v)
    {
        s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
    }

    static void WriteLong(Stream s, long v)
    {
        WriteInt(s, (int)(v >> 32));
        WriteInt(s, (int)v);
    }
}
