/*
 * Owns one TCP connection. Start resolves the host, which stays cached until Config, and connects
 * to the next address in the pool. It then starts a MessageSender, the MessageReceiver's dispatch
 * thread and an asynchronous read loop. The loop reads a 4-byte length and then that many bytes,
 * builds a message with MessageFactory and queues it in the receiver, first answering server
 * requests with an empty Response. SendAsync registers a timed response waiter in the receiver
 * when a callback is given. Read errors, zero-byte reads and bad lengths all go through
 * OnConnectionBroken, which disconnects and raises onConnectionBroken.
 */
using System.Net;
using System.Net.Sockets;
using NetEngine.session;
using System;

namespace NetEngine.io
{
    public class ChannelMainWorker
    {
        private static ILogger logger = LogUtils.getLogger( typeof(ChannelMainWorker));

        /// <summary>
        /// 测试专用：延迟包发送
        /// </summary>
        public static volatile int delayPeriod = 3000;

        /// <summary>
        /// 网络接收包BUFFER, 最大 512KB
        /// </summary>
        public static int RECV_BUFFER_SIZE = 512 * 1024;

        /// <summary>
        /// Occurs when [on connect success].
        /// </summary>
        public event Action onConnectSuccess;
        /// <summary>
        /// Occurs when [on connect error].
        /// </summary>
        public event Action onConnectError;
        /// <summary>
        /// Occurs when [on connection broken].
        /// </summary>
        public event Action onConnectionBroken;

        /// <summary>
        /// Created once per worker and reused across reconnects: Disconnect stops it and Start
        /// restarts it.
        /// </summary>
        private MessageReceiver _receiver = new MessageReceiver ();

        /// <summary>
        /// Set by Disconnect and cleared when a connect begins. Read callbacks check it so the
        /// errors caused by a deliberate close are not reported as a broken connection, and
        /// Disconnect checks it so a second call does nothing.
        /// </summary>
        private bool _disconnecting = false;
        /// <summary>
        /// Resolved addresses for _host. The pool is null until a lookup succeeds and is reset by
        /// Config; addressIndex picks the address the next connect uses.
        /// </summary>
        IPAddress[] addressPool;
        int addressIndex;
        private TcpClient _client;

        private int _userId;
        private string _host;
        private int _port;
        private MessageSender _sender ;

        private Action<LogoutRequest> _onKickDown;


        public ChannelMainWorker()
        {
            _receiver.onKickdown = OnKickDown;
        }
        /// <summary>
        /// Counts framed bytes read, including the 4-byte length headers. Nothing here resets it on
        /// reconnect.
        /// </summary>
        private volatile int _receivedBytesCount = 0;

        /// <summary>
        /// Clearing addressPool forces the next Start to resolve the host again.
        /// </summary>
        public void Config(string host, int port)
        {
            _host = host;
            _port = port;

            addressPool = null;
        }

        /// <summary>
        /// Seconds a request waits for its reply before the receiver times it out.
        /// </summary>
        const int responseWaitTime = 8;

        /// <summary>
        /// 登录成功后自动设置该值，之前发送的包都是 0
        /// </summary>
        public int userID
        {
            get
            {
                return _userId;
            }
            // Also pushes the id into a live sender; a sender created later copies _userId in
            // Start.
            set
            {
                this._userId = value;
                if(_sender !=null)
                {
                    _sender.uid = value;
                }
            }
        }

        public void ReqServerPushListener(Action<Request> lis)
        {
            _receiver.onServerPush = lis;
        }
        public void RegServerPublishListener(Action<Publish> lis)
        {
            _receiver.onServerPublish = lis;
        }
        public void RegServerRoomListener(Action<RoomMsg> lis)
        {
            _receiver.onRoomMsg = lis;
        }
        public void RegOnPong(Action<Pong> lis)
        {
            _receiver.onPong= lis;
        }
        /// <summary>
        /// The kick hook is held here rather than in the receiver, because the worker's own
        /// OnKickDown replies with LogoutReply first and then calls it.
        /// </summary>
        public void RegOnKickDown(Action<LogoutRequest> lis)
        {
            _onKickDown = lis;
        }

        public bool IsConneted()
        {
            return _client != null && _client.Connected;
        }
        /// <summary>
        /// Advances before reading and wraps to 0 past the end. With 3 addresses and addressIndex
        /// 0, successive calls return 1, 2, then 0, so each connect attempt moves to the next
        /// address. It needs a non-null pool.
        /// </summary>
        IPAddress getAddress()
        {
            if (addressIndex + 1 >= this.addressPool.Length)
            {
                addressIndex = 0;
            }
            else
            {
                addressIndex++;
            }

            return this.addressPool[addressIndex];
        }

        void handleException(Exception e)
        {
            logger.error("exception {0}",e);
        }

        /// <summary>
        /// Order matters: the sender needs the connected _client, and the receiver thread must run
        /// before the read loop starts feeding it. onCompleted can run on a DNS or socket callback
        /// thread rather than the caller's thread.
        /// </summary>
        public void Start(Action<bool, string> onCompleted)
        {
            LookupAddressAsync((bool success, string err) =>
            {
                if (success)
                {
                    ConnectAsync((bool success1, string err1) =>
                    {
                        if (success1)
                        {
                            _sender = new MessageSender(_client);
                            _sender.uid = _userId;
                            _sender.onConnectionBroken   += OnConnectionBroken;
                            _sender.Start();

                            _receiver.Start();

                            StartReceiveLoop();//开始接收消息
                        }

                        onCompleted(success1,err1);
                    });
                }
                else
                {
                    onCompleted(false, err);
                }
            });
        }

        /// <summary>
        /// Refuses to connect while a live connection exists. When starting the connect throws, the
        /// stack trace becomes the error text; when completing it fails, the exception message
        /// does.
        /// </summary>
        private void ConnectAsync(Action<bool, string> onCompleted)
        {
            try
            {
                _disconnecting = false;
                if (IsConneted())
                {
                    const string msg = "Already connected. Try to disconnect first!";
                    logger.error(msg);
                    onCompleted(false, msg);
                    return;
                }
                IPAddress   _address = getAddress();
                _client = new TcpClient(_address.AddressFamily);
                int port = this._port;
                logger.debug("start connect,{0},{1}", _address, port);

                _client.BeginConnect(_address, port, 
                    (ar) => {
                    try
                    {
                        // Disconnect may clear _client before the connect completes; in that case
                        // no callback is made.
                        if (_client == null)
                        {
                            return;
                        }
                        _client.EndConnect(ar);
                        OnConnectSuccess();
                        onCompleted(true, null);
                    }catch(Exception ex)
                    {
                        logger.error("IsCompleted:" + ar.IsCompleted);
                        logger.error(ex);
                        if(ex is SocketException)
                        {
                            SocketException ts = ex as SocketException;
                            logger.error("ErrorCode:{0}", ts.SocketErrorCode);
                        }
                         
                        OnConnectFailed( ex.Message);
                        onCompleted(false, ex.Message);
                    }


                }, null);
            }
            catch (Exception e)
            {
                OnConnectFailed(e.StackTrace);
                handleException(e);
                if (onCompleted != null)
                {
                    onCompleted(false, e.StackTrace);
                }
            }
        }

        private void OnConnectSuccess()
        {

            logger.debug("Connection has bee established!");

            logger.info("Connected to {0}:{1}", _host,_port);

            if (onConnectSuccess != null)
                onConnectSuccess();

        }

        private void OnConnectFailed(string reason)
        {
            logger.info("Can not connect to {0} :{1},reason:{2}",_host, _port, reason);
           
            if (onConnectError != null)
                onConnectError();
        }



        /// <summary>
        /// Answers the server's logout request with a LogoutReply carrying the same msgIdx and no
        /// payload, sent without awaiting a reply, before the client's hook runs.
        /// </summary>
        private void OnKickDown(LogoutRequest msg)
        {
            TMessage response = new LogoutReply();
            response.msgType = MessageType.LogoutReply;
            response.userId = _userId;
            response.msgIdx = msg.msgIdx;             
            response.payload = null;
            SendAsync(response, null);

            if (_onKickDown != null)
                _onKickDown(msg);
        }




        /// <summary>
        /// A cached pool skips DNS and completes synchronously on the caller's thread. On failure
        /// the pool stays null, so the next Start retries the lookup.
        /// </summary>
        public void LookupAddressAsync(Action<bool, string> onCompleted)
        {
            if (addressPool != null)
            {
                onCompleted(true, null);
                return;
            }

            Dns.BeginGetHostAddresses(_host, (ar) =>
            {
                // For a completed result, errors surface from EndGetHostAddresses and are reported
                // as a lookup failure.
                if (ar.IsCompleted)
                {
                    IPAddress[] _address;
                    try
                    {
                        _address = Dns.EndGetHostAddresses(ar);
                    }
                    catch (Exception e)
                    {
                        logger.error(e);
                        OnLookupAddressFailed();
                        if (onCompleted != null)
                        {
                            onCompleted(false, "Look DNS failed!");
                        }
                        return;
                    }
                    addressPool = _address;
                    OnLookupAddressSuccess();

                    if (onCompleted != null)
                    {
                        onCompleted(true, null);
                    }
                }
                else
                {
                    OnLookupAddressFailed();
                    if (onCompleted != null)
                    {
                        onCompleted(false, "Look DNS failed!");
                    }
                }

            }, null);

        }


        private void OnLookupAddressSuccess()
        {
            logger.debug("look up address success!");
        }

        private void OnLookupAddressFailed()
        {
            logger.warn("Lookup address failed!");
        }


        /// <summary>
        /// A server Request is acknowledged with an empty Response under the same msgIdx before it
        /// is queued. Every other type is only queued.
        /// </summary>
        private void DispatchRecvMessage(TMessage msg)
        {
            logger.debug("process:{0}, length: {1}", msg, msg.payload.Length);
            //if is request, reply to server with a blank message to indicate request is vaild and received.
            if (msg.msgType == MessageType.Request)
            {
                TMessage response = new Response();
                response.msgType = MessageType.Response;
                response.userId = _userId;
                response.msgIdx = msg.msgIdx;
                response.payload = null;
                SendAsync(response, null);
            }


            _receiver.ProcessMessage(msg);
        }





        /// <summary>
        /// Reads exactly count bytes into recvBuf starting at offset. It calls itself again for the
        /// rest after a short read, and calls onCompelted only after the whole range is filled. A
        /// zero-byte read of a non-empty range means the peer closed the connection.
        /// </summary>
        private void StartReceive(byte[] recvBuf, int offset, int count, Action onCompelted)
        {
            logger.debug("StartReceive");

            // Both BeginRead and EndRead go through _client, which Disconnect sets to null. Any
            // resulting exception is swallowed while _disconnecting is set.
            _client.GetStream().BeginRead(recvBuf, offset, count, (ar) =>
             {
                 try
                 {
                     int readCount = _client.GetStream().EndRead(ar);

                     if (readCount == 0 && count > 0)
                     {
                         logger.error("read no byte:{0},{1}", ar.IsCompleted, ar.CompletedSynchronously);
                         OnConnectionBroken();
                         return;
                     }


                     if (!ar.IsCompleted)
                     {
                         if (_disconnecting)
                         {
                             return;
                         }
                         logger.error("receive message error");
                         OnConnectionBroken();
                         return;
                     }


                     if (readCount < count)
                     {
                         // On a short read it continues from where it stopped. For example, with
                         // count 10 and 6 bytes read, the next call reads 4 bytes at offset + 6.
                         StartReceive(recvBuf, offset + readCount, count - readCount, onCompelted);
                     }
                     else
                     {
                         onCompelted();
                     }

                 }
                 catch (Exception e)
                 {
                     if (_disconnecting)
                     {
                         return;
                     }
                     logger.error(e);
                     OnConnectionBroken();
                 }
             }, null);
        }

        /// <summary>
        /// Each frame is a 4-byte length, decoded with BinUtils.toIntValue and checked to lie in
        /// 0..RECV_BUFFER_SIZE (524288), followed by a body of exactly that length. The next frame
        /// is read only after the current one is dispatched, so frames are handled in order with
        /// one read outstanding. A length of 0 completes at once with an empty body.
        /// </summary>
        private void StartReceiveLoop()
        {
            byte[] rawLen = new byte[4];

            StartReceive(rawLen, 0, 4, delegate
            {
                var len = BinUtils.toIntValue(rawLen);

                logger.debug("get message len = {0}", len);

                // A negative or oversized length is treated as a broken stream, because the
                // framing cannot be recovered past it.
                if (len < 0 || len > RECV_BUFFER_SIZE)
                {
                    logger.error("invalid message len = {0}", len);
                    OnConnectionBroken();
                    return;
                }

                _receivedBytesCount += 4;

                byte[] recvBuf = new byte[len];
                StartReceive(recvBuf, 0, recvBuf.Length,
                    delegate
                    {
                        _receivedBytesCount += recvBuf.Length;
                        // Parses from offset 0 of a buffer that holds exactly one frame.
                        var msg = MessageFactory.fromBytes(recvBuf, 0);
                        logger.debug("received message {0}", msg);
                        DispatchRecvMessage(msg);

                        // Re-arms the loop from inside the completion callback instead of a while
                        // loop.
                        StartReceiveLoop();
                    });
            });
        }

        public int bytesCountUpload
        {
            get
            {
                if (_sender == null)
                    return 0;
                return _sender.totalSendBytes;
            }
        }
        /// <summary>
        /// Returns 0 while no sender exists, before connecting and after Disconnect, even though
        /// _receivedBytesCount keeps its total.
        /// </summary>
        public int bytesCountDownload
        {
            get
            {
                if (_sender == null)
                    return 0;
                return _receivedBytesCount;
            }
        }
        public int totalBufferCount
        {
            get
            {
                if (_sender == null)
                    return 0;
                return _sender.totalBufferCount;
            }
        }

        public int totalBufferCapacityBytes
        {
            get
            {
                if (_sender == null)
                    return 0;
                return _sender.totalBufferBytes;
            }
        }

        /// <summary>
        /// 模拟网络延迟，方便测试网络差时的环境，单位秒
        /// </summary>
        public float simulateLatency
        {
            get { return _receiver.simulateLatency; }
            set { _receiver.simulateLatency = value; }
        }
        /// <summary>
        /// Returns 0 without sending when not connected; otherwise returns the value the sender
        /// returns. With a callback, a response waiter is registered under the msgIdx the sender
        /// gives the message, before the message is queued, so even a fast reply finds it.
        /// </summary>
        public int SendAsync(TMessage message, OnResponseV2 callback)
        {

            if (!IsConneted())
            {
                logger.error("Already disconnected. Can not send anymore!");
                return 0;
            }

            int sentMsgIdx = 0;
            if (callback != null)
            {
                // The waiter expires responseWaitTime (8) seconds after it is registered.
                sentMsgIdx = _sender.SendRequestAsync(message, (msgIdx) => _receiver.AddResponseWaiter(msgIdx, callback, responseWaitTime));
            }
            else
            {
                sentMsgIdx = _sender.SendInfoAsync(message);
            }
            return sentMsgIdx;
        }



        /// <summary>
        /// 当请求较多时，单独处理某个请求的等待时间
        /// </summary>
        /// <param name="msgIndex">MSG索引.</param>
        /// <param name="seconds">秒数</param>
        public void AddWaitSeconds(int msgIndex, int seconds)
        {
            _receiver.AddWaitSeconds(msgIndex, seconds);
        }


        /// <summary>
        /// Disconnect runs before listeners are told, so isConnected is already false when they
        /// run. Only Disconnect is guarded, so a repeated break raises the event again.
        /// </summary>
        private void OnConnectionBroken()
        {
            logger.error("connectio broken");

            Disconnect();

            if (onConnectionBroken != null)
                onConnectionBroken();
        }

        /// <summary>
        /// Stops the sender first, then the receiver, and closes the socket last. _disconnecting
        /// stays true until the next connect attempt resets it.
        /// </summary>
        public void Disconnect()
        {
            if (_disconnecting)
            {
                return;
            }
            logger.debug("Disconnect");
            _disconnecting = true;

            if (_sender != null)
            {
                logger.debug("Begin Stop Sender");
                _sender.Stop();
                _sender = null;
                logger.debug("Stop Sender Success!");
            }

            logger.debug("Begin Stop Receiver");

            _receiver.Stop();
            logger.debug("Stop Reciever Success");

            logger.debug("Begin Close Client");
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
            logger.debug("Clost Client Success");
        }


        /// <summary>
        /// Drops the waiter, so a later reply for this index finds no callback and is logged as
        /// unmatched.
        /// </summary>
        public bool Cancel(int msgIdx)
        {
            return _receiver.Cancel(msgIdx);
        }

        /// <summary>
        /// 消息管线中是否存在尚未收到响应的消息
        /// </summary>
        /// <param name="msgIdx"></param>
        /// <returns></returns>
        public bool IsPending(int msgIdx)
        {
            return _receiver.IsPending(msgIdx);
        }


    }
}
