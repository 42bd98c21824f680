/*
 * Wraps one ChannelMainWorker and turns its socket-thread callbacks into tasks handed to
 * UnityThreadRunner, so listeners run wherever that runner executes them. Config sets the
 * endpoint, and Connect resolves the host and opens the connection. Logon must finish before the
 * push, publish and room hooks are attached to the worker, and before the user id stamped on
 * outgoing messages is known. Sends that expect a reply return a message index that IsPending,
 * Cancel and AddWaitSeconds take, while fire-and-forget sends pass a null callback. Each Reg
 * method holds a single listener and replaces any earlier one.
 */
using NetEngine;
using NetEngine.io;
using NetEngine.session;
using System;

public class GameClient
{
    /// <summary>
    /// Built during type initialization, so the worker and its pong, kick and broken hooks exist
    /// before anyone reads active. The constructor is public, so other instances can be made as
    /// well.
    /// </summary>
    private static GameClient _active = new GameClient();


    public static GameClient active
    {
        get { return _active; }
    }

    private string _host;
    private int _port;
    private ChannelMainWorker _session;

    private float _latencySeconds;
    private Action _onConnectionBroken;
    private Action<string, byte[]> _onReceiveServerPush;
    private Action<int, int, byte[]> _onReceiveRoomMsg;
    private Action<float> _onPong;
    private Action<byte[]> _onKickDown;

    /// <summary>
    /// Only the pong, broken and kick hooks are wired here; the push, publish and room hooks are
    /// attached after the logon reply or its timeout.
    /// </summary>
    public GameClient()
    {
        _session = new ChannelMainWorker();
        _session.RegOnPong(OnPong);
        _session.onConnectionBroken += OnConnectionBroken;
        _session.RegOnKickDown(this.OnKickDown);
    }



    public float latency
    {
        get
        {
            return _latencySeconds;
        }
    }


    /// <summary>
    /// Returns this so Connect can be chained. The worker also clears its cached DNS results, so
    /// the next Connect resolves the host again.
    /// </summary>
    public GameClient Config(string host, int port)
    {
        _session.Config(host, port);
        return this;
    }

    /// <summary>
    /// 模拟网络延迟，方便测试网络差时的环境，单位秒
    /// </summary>
    public float simulateLatency { get { return _session.simulateLatency; } set { _session.simulateLatency = value; } }
    public void ShutDown()
    {
        _session.Disconnect();
    }

    public bool isConnected
    {
        get
        {
            return _session.IsConneted();
        }
    }

    /// <summary>
    /// The worker reports success and an error text, which is null on success. That report is
    /// re-queued through UnityThreadRunner without a taskID, unlike the tasks RunUnityTask makes.
    /// </summary>
    public void Connect(Action<bool, string> onCompleted)
    {
        _session.Start((bool success, string err) =>
        {
            //切换到主线程
            UnityThreadRunner.UnityTask task = new UnityThreadRunner.UnityTask();
            task.action= ()=> onCompleted(success,err);           
            UnityThreadRunner.Instance.Run(task);
        });



    }

    /// <summary>
    /// 当请求较多时，单独处理某个请求的等待时间
    /// </summary>
    /// <param name="msgIndex">MSG索引.</param>
    /// <param name="seconds">秒数</param>
    public void AddWaitSeconds(int msgIndex, int seconds)
    {
        _session.AddWaitSeconds(msgIndex, seconds);
    }
    public int bytesCountSend
    {
        get { return _session.bytesCountUpload; }
    }
    public int bytesCountReceived
    {
        get { return _session.bytesCountDownload; }
    }
    public int totalBufferCount
    {
        get { return _session.totalBufferCount; }
    }
    public int totalBufferCapacityBytes
    {
        get { return _session.totalBufferCapacityBytes; }
    }

    /// <summary>
    /// Replaces any earlier listener, since only one is held.
    /// </summary>
    public void RegConnectionBroken(Action onBroken)
    {
        _onConnectionBroken = onBroken;
    }

    public void RegServerPushListener(Action<string, byte[]> lis)
    {
        _onReceiveServerPush = lis;
    }
    public void RegRoomMsgListener(Action<int,int, byte[]> lis)
    {
        _onReceiveRoomMsg = lis;
    }

    public void RegPongListener(Action<float> lis)
    {
        _onPong = lis;
    }
    public void RegKickDownListener(Action<byte[]> lis)
    {
        _onKickDown = lis;
    }

    /// <summary>
    /// The worker raises this only after it has already disconnected. The listener runs in a runner
    /// task with id -1, which is not tied to any request.
    /// </summary>
    private void OnConnectionBroken()
    {
        RunUnityTask(-1,()=> {
            if (_onConnectionBroken != null)
                _onConnectionBroken();
        });
    }

    /// <summary>
    /// The message is built with msgIdx 0 and userId 0, and the index passed back to the callback
    /// tags the runner task. The callback gets null when no reply arrived or the wait timed out.
    /// The push, publish and room hooks are registered after the callback runs, whether or not
    /// logon succeeded.
    /// </summary>
    public void Logon(byte[] logonData, Action<byte[]> callback)
    {
        TMessage logonMsg = new LogonRequest();
        logonMsg.msgType = MessageType.LogonRequest;
        logonMsg.msgIdx = 0;
        logonMsg.userId = 0;
        logonMsg.payload = logonData;

        _session.SendAsync(logonMsg, (done,response,msgIndex)=>{

            RunUnityTask(msgIndex,()=> {
                if (response == null )
                {
                    callback(null);
                }
                else
                {
                    if (response != null)
                    {
                        // The id is stored both here and on the worker, which pushes it into its
                        // sender so later messages carry it.
                        this._userID = response.userId;
                        _session.userID = response.userId;
                    }
                    callback(response.payload);
                }

                // Until these run, the receiver has no hooks, so pushes, publishes and room
                // messages that arrive earlier are dropped.
                _session.ReqServerPushListener(OnServerPush);
                _session.RegServerPublishListener(OnServerPublish);
                _session.RegServerRoomListener(OnRoomMsg);
            });

        });
    }

    /// <summary>
    /// Tagging the task with msgIndex lets Cancel remove a reply callback that is already queued on
    /// the runner but has not run yet.
    /// </summary>
    void RunUnityTask(int msgIndex ,Action action)
    {
        UnityThreadRunner.UnityTask task = new UnityThreadRunner.UnityTask();
        task.taskID = msgIndex;
        task.action = action ;
        UnityThreadRunner.Instance.Run(task);
    }

    /// <summary>
    /// Returns the worker's message index, or 0 when not connected, in which case the callback
    /// never fires. The callback gets null when the reply is not a Response or the wait timed out.
    /// </summary>
    public int SendRequest(string opcode, byte[] data, Action<byte[]> callback)
    {
        Request request = new Request();
        request.msgType = MessageType.Request;
        request.opCode = BinUtils.toBytes(opcode);
        request.message = data;



        return _session.SendAsync(request, (done,responseMsg,msgIndex) =>
        {
            RunUnityTask(msgIndex, () =>
              {
                  Response remoteResponse = responseMsg as Response;
                  if (remoteResponse != null)
                  {
                      callback(remoteResponse.payload);
                  }
                  else
                  {
                      callback(null);
                  }
              });
        });
    }


    /// <summary>
    /// No reply is awaited, because a null callback makes the worker use its info path; nothing is
    /// sent while disconnected.
    /// </summary>
    public void Subscribe(string topic)
    {
        Subscribe _subscribe = new Subscribe();
        _subscribe.payload = BinUtils.toBytes(topic);

        _session.SendAsync(_subscribe, null);
    }
    public void Unsubscribe(string topic)
    {
        Unsubscribe _unsubscribe = new Unsubscribe();
        _unsubscribe.payload = BinUtils.toBytes(topic);

        _session.SendAsync(_unsubscribe, null);
    }
    /// <summary>
    /// The sender id is 0 until Logon stores the user id. topicLength is the byte count after
    /// conversion, stored as a short.
    /// </summary>
    public void Publish(string topic, byte[] msg)
    {
        Publish message = new Publish();
        message.senderID = _session.userID;
        message.topic = BinUtils.toBytes(topic);
        message.topicLength = (short)message.topic.Length;
        message.message = msg;
        _session.SendAsync(message, null);
    }


    public bool IsPending(int msgIndex)
    {
        return _session.IsPending(msgIndex);
    }

    /// <summary>
    /// First tries to drop the receiver's waiter. If none is left, because the reply was already
    /// taken or timed out, it tries to remove a queued runner task carrying this index. Returns
    /// true when either step succeeded.
    /// </summary>
    public bool Cancel(int msgIndex)
    {
       
            if (_session.Cancel(msgIndex))
            {
                return true;
            }

       
        return  UnityThreadRunner.Instance.RemoveTasks(msgIndex);
    }

    private int _userID;
    /// <summary>
    /// The listener's first argument is null here; only the request body is passed on.
    /// </summary>
    private void OnServerPush(Request req)
    {
        RunUnityTask(-1,()=> {
            if (_onReceiveServerPush != null)
                _onReceiveServerPush(null, req.message );

        });
    }
    /// <summary>
    /// One-byte opcodes shared by every room send: 1 when save is true, 0 when it is false.
    /// </summary>
    private static byte[] saveOpCode = new byte[] { 1 };
    private static byte[] donotsaveOpCode = new byte[] { 0 };

    /// <summary>
    /// 往房间发送一条消息
    /// </summary>
    /// <param name="roomID">Room ID.</param>
    /// <param name="receiverID">接收人ID，0:所有人都会收到</param>
    /// <param name="save">客户端断线再重连后，是否可以接受消息</param>
    /// <param name="message">Message.</param>
    public void SendRoomMsg(int roomID,int receiverID, bool save,byte[] message)
    {
        // The sender id comes from the worker, so it is 0 until Logon has stored the user id.
        RoomMsg roomMessage = new RoomMsg();
        roomMessage.roomID = roomID;
        roomMessage.senderID = _session.userID;
        roomMessage.receiverID = receiverID;

        byte[] opcode = save ? saveOpCode : donotsaveOpCode;
        roomMessage.opCode =opcode;
        roomMessage.opCodeLength = roomMessage.opCode.Length;
        roomMessage.message = message;
        _session.SendAsync(roomMessage,null);
    }


    /// <summary>
    /// Pause and Resume act on the shared runner, not on the connection.
    /// </summary>
    public void Pause()
    {
        UnityThreadRunner.Instance.pauseTask();
    }
    public void Resume()
    {
        UnityThreadRunner.Instance.resumeTask();
    }

    /// <summary>
    /// The sequence starts at 0 and grows by one per Ping. OnPong treats pong.timestamp as the send
    /// time.
    /// </summary>
    int _pingSequence = 0;
    public void Ping()
    {
        Ping ping = new Ping();
        ping.sequence = _pingSequence++;
        ping.timestamp = BinUtils.UnixTimeNow();
        _session.SendAsync(ping, null);
    }

    void OnServerPublish(Publish pub)
    {
        throw new Exception("Unimplemented function");
    }

    void OnRoomMsg(RoomMsg msg)
    {
        RunUnityTask(-1,()=> {
            if (_onReceiveRoomMsg != null)
                _onReceiveRoomMsg(msg.roomID,msg.senderID, msg.message);
        });
    }

    /// <summary>
    /// Latency is half the round trip in seconds, with timestamps read as milliseconds. For
    /// example, sent at 1000 and now 1250 gives 250 / 2 = 125, then 0.125 s. The value is stored on
    /// the receiver thread before the listener task is queued.
    /// </summary>
    void OnPong(Pong pong)
    {
        _latencySeconds = ( BinUtils.UnixTimeNow() - pong.timestamp ) / 2L / 1000f;

        RunUnityTask(-1,()=> {
            if (_onPong != null)
                _onPong(_latencySeconds);
        });
    }

    /// <summary>
    /// The worker has already sent the logout reply. In the same runner task the listener sees the
    /// payload, and then the client disconnects.
    /// </summary>
    void OnKickDown(LogoutRequest req)
    {
        RunUnityTask(-1, ()=>
        {
            if (_onKickDown != null)
                _onKickDown(req.payload);
            ShutDown();
        });
    }
}
