/*
 * Matches incoming messages to the requests waiting for them and runs per-request timeouts on one
 * background thread. Any thread hands messages in through ProcessMessage, which only queues them;
 * the thread created in Start drains that queue, calls a waiter's callback with true for replies,
 * and passes other message types to the handlers set through the property setters.
 * AddResponseWaiter registers a waiter by msgIndex and files the index in a list of whole-second
 * buckets sorted by time; each loop pass pops the expired buckets and calls their waiters with
 * false and a null message. Reply, timeout and Cancel all claim a waiter through
 * GetAndRemoveResponseWaiter, so one registration's callback runs at most once. Bucket seconds
 * count from the moment Start records.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NetEngine;
using NetEngine.session;

namespace NetEngine.io
{
    /// <summary>
    ///  响应请求
    /// </summary>
    public class MessageReceiver
    {
        private static ILogger logger = LogUtils.getLogger(typeof(MessageReceiver));
  
     
        /// <summary>
        /// One pending request: sendTimestamp is read only by the simulated latency, and
        /// expireTimestamp, taken as whole seconds since _startTime, names the bucket that holds
        /// msgIndex.
        /// </summary>
        public class ResponseWaiter
        {
            public int msgIndex;
            public OnResponseV2 callback;
            public DateTime sendTimestamp;
            public DateTime expireTimestamp;
        }

        /// <summary>
        /// Also serves as the started flag: non-null from Start until Stop clears it.
        /// </summary>
        Thread _reponseThread;
        /// <summary>
        /// Every access locks this dictionary, and removal from it is the step that claims a
        /// waiter.
        /// </summary>
        Dictionary<int, ResponseWaiter> _responseWaiters = new Dictionary<int, ResponseWaiter>();
        /// <summary>
        /// Inbox shared with ProcessMessage callers under its own lock; _processingMessages is used
        /// only by the response thread, so handlers run without holding the inbox lock.
        /// </summary>
        List<TMessage> _receivedMessages = new List<TMessage>();
        List<TMessage> _processingMessages = new List<TMessage>();
        /// <summary>
        /// Sorted by seconds and locked on itself; a bucket can still hold indexes whose waiters
        /// were already answered or cancelled.
        /// </summary>
        List<Timezone> _expireTimeZone= new List<Timezone>();
        bool _broken;
        /// <summary>
        /// Volatile because callers set it while the response thread reads it.
        /// </summary>
        volatile float _simulateLatency =  0;

        DateTime _startTime;

        Action<Request> _onServerPush;
        Action<Publish> _onServerPublish;
        Action<RoomMsg> _onRoomMsg;
        Action<Pong> _onPong;
        Action<LogoutRequest> _onKickDown;

        /// <summary>
        /// Minimum seconds between sending a request and handing its reply to the callback;
        /// negatives clamp to 0, which turns the simulation off.
        /// </summary>
        public float simulateLatency
        {
            get { return _simulateLatency; }
            set
            {
                if (value < 0) value = 0;
                _simulateLatency = value;
            }
        }

        /// <summary>
        /// Handlers run on the response thread; a type whose handler is null is dropped.
        /// </summary>
        public Action<Request> onServerPush { set { _onServerPush = value; } }
        public Action<Publish> onServerPublish { set { _onServerPublish = value; } }
        public Action<RoomMsg> onRoomMsg { set { _onRoomMsg = value; } }
        public Action<Pong> onPong { set { _onPong = value; } }
        public Action<LogoutRequest> onKickdown { set { _onKickDown = value; } }

        public void Start()
        {
            if (_reponseThread != null)
            {
                throw new Exception("Already start");
            }
            _broken = false;
            _startTime = DateTime.Now;
            _reponseThread = new Thread(() =>
            {
                while (!_broken)
                {
                    lock (_receivedMessages)
                    {
                        // The lock is held only for the copy, so ProcessMessage callers are not
                        // blocked while messages are dispatched.
                        _processingMessages.AddRange(_receivedMessages);
                        _receivedMessages.Clear();
                    }
                    foreach (TMessage message in _processingMessages)
                    {

                        switch (message.msgType)
                        {
                            case MessageType.LogonReply:
                            case MessageType.Response:
                            case MessageType.ResendResponse:

                                // Only peeks, so a waiter removed by Cancel during the simulated
                                // sleep is not called.
                                var waiter = GetResponseWaiter(message.msgIdx);
                                if (waiter == null)
                                {
                                    logger.warn("no response found for message {0}", message.msgType);
                                    break;
                                }

                                /*
                                 * 弱网环境测试
                                 *  */
                                if (_simulateLatency != 0)
                                {
                                    // Example: latency 0.5 and a reply handled 0.2 s after sending
                                    // sleeps (0.5 - 0.2) * 1000 = 300 ms.
                                    TimeSpan passedTime = DateTime.Now - waiter.sendTimestamp;
                                    if (passedTime.TotalSeconds < _simulateLatency)
                                    {
                                        int deplayMills = (int)((_simulateLatency - passedTime.TotalSeconds) * 1000);
                                        logger.debug("simulate latency,sleep {0}", deplayMills);
                                        // The whole thread sleeps, so other replies and timeouts
                                        // wait too.
                                        Thread.Sleep((deplayMills));
                                    }
                                }
                                // Claimed again after the sleep because Cancel on another thread
                                // may have removed it; null then skips the callback.
                                waiter = GetAndRemoveResponseWaiter(message.msgIdx);
                                if (waiter != null)
                                {
                                    try
                                    {
                                        waiter.callback(true,  message, message.msgIdx);
                                    }
                                    catch (Exception e)
                                    {
                                        // Callback exceptions are logged so the loop keeps
                                        // running.
                                        logger.error(e);
                                    }
                                }


                                break;
                            case MessageType.Request:
                                if (_onServerPush != null)
                                {
                                    _onServerPush((Request)message);
                                }
                                break;
                            case MessageType.Publish:
                                if (_onServerPublish != null)
                                {
                                    _onServerPublish((Publish) message);
                                }
                                break;
                            case MessageType.RoomMsg:
                                if (_onRoomMsg != null)
                                {
                                    _onRoomMsg(message as RoomMsg);
                                }
                                break;
                            case MessageType.Pong:
                                var pong = ((Pong)message);
                                if (_onPong != null)
                                {
                                    _onPong(pong);
                                }
                                break;
                            case MessageType.LogoutRequest:
                                var logout = (LogoutRequest) message;
                                if (_onKickDown != null)
                                {
                                    _onKickDown(logout);
                                }
                                break;
                            default:
                                logger.warn("Not supported:{0}", message);
                                break;
                        }
                    }
                    // Emptied so the next pass handles only newly drained messages.
                    _processingMessages.Clear();

                    // Truncated like bucket seconds: a waiter expiring at 15.4 s sits in bucket 15
                    // and fires once 15.0 s have passed.
                    var passSeconds = (int)(DateTime.Now - _startTime).TotalSeconds;
                    lock (_expireTimeZone)
                    {
                        // Only the head needs checking; because buckets are sorted, the first
                        // unexpired one ends the scan.
                        for (; _expireTimeZone.Count > 0;)
                        {
                            var timeZone = _expireTimeZone[0];
                            if (timeZone.seconds <= passSeconds)
                            {
                                try
                                {
                                foreach (int msgIndex in timeZone.msgIndexes)
                                {
                                    // A timed-out waiter is removed, so IsPending turns false and a
                                    // late reply or a later bucket finds nothing to call.
                                    var waiter = GetAndRemoveResponseWaiter(msgIndex);
                                    if (waiter == null)
                                    {
                                        continue;
                                    }
                                    // Runs inside the _expireTimeZone lock, which Monitor lets
                                    // this same thread take again, so the callback may register a
                                    // new waiter.
                                    waiter.callback(false, null, waiter.msgIndex); //超时
                                    }
                                }
                                catch (Exception e)
                                {
                                    logger.error(e);

                                }finally
                                {
                                    // Dropped even when a callback throws, so the same bucket is
                                    // not retried; indexes after the throwing one in that bucket
                                    // get no callback.
                                    _expireTimeZone.RemoveAt(0);
                                }
                            }
                            else
                            {
                                break;
                            }

                        }
                    }

                    bool isEmpty;
                    lock (_receivedMessages)
                    {
                        // Sleeps only when nothing arrived during the pass, so a backlog drains
                        // without pause and timeouts are checked about every 100 ms when idle.
                        isEmpty = _receivedMessages.Count == 0;
                    }
                    if (isEmpty)
                    {
                        Thread.Sleep(100);
                    }


                   
                }
            });
            _reponseThread.Start();
        }

        /// <summary>
        /// Clears every queue and waiter without calling any callback, so pending requests get
        /// neither a reply nor a timeout.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (_reponseThread != null)
                {
                    _reponseThread.Abort();
                    _reponseThread.Join();
                }
            }
            catch(Exception e)
            {
                logger.error(e);
            }finally
            {
                // Reset in finally so Start can run again even if Abort or Join threw.
                _reponseThread = null;
            }
            _receivedMessages.Clear();
            _processingMessages.Clear();
            _expireTimeZone.Clear();
            _responseWaiters.Clear();
        }

        /// <summary>
        /// Does nothing if the index is unknown or already claimed.
        /// </summary>
        public void AddWaitSeconds(int msgIndex, int seconds)
        {
            var old = GetResponseWaiter(msgIndex);
            if (old == null)
            {
                return;
            }

            // The msgIndex leaves its old bucket for the new one, so the timeout fires only at the
            // new time.
            lock (_expireTimeZone)
            {
                // Recomputes the key exactly as AddResponseWaiter did, so Find reaches the bucket
                // holding this index; the emptied bucket stays and later expires with nothing to
                // call.
                int oldSeconds = (int)(old.expireTimestamp - _startTime).TotalSeconds;
                var oldZone = _expireTimeZone.Find(zone => zone.seconds == oldSeconds);
                if (oldZone != null)
                {
                    oldZone.msgIndexes.Remove(msgIndex);
                }
            }
            // Example: expiry at 15.4 s after start plus 3 moves the index from bucket 15 to
            // bucket 18.
            old.expireTimestamp += TimeSpan.FromSeconds(seconds);

            int expireSeconds = (int)(old.expireTimestamp - _startTime).TotalSeconds; //超时时间
         

            AddMsgIndexToExpireZone(msgIndex, expireSeconds);
        }

        /// <summary>
        /// A msgIndex that is still pending makes Dictionary.Add throw ArgumentException before any
        /// bucket entry is made; waitSeconds of 0 or less gives a bucket that fires on the next
        /// pass.
        /// </summary>
        public void AddResponseWaiter(int msgIndex, OnResponseV2 callback, int waitSeconds)
        {
            var expireTimestamp = DateTime.Now + TimeSpan.FromSeconds(waitSeconds);
            lock (_responseWaiters)
            {
                ResponseWaiter waiter = new ResponseWaiter()
                {
                    msgIndex = msgIndex,
                    callback = callback,
                    sendTimestamp = DateTime.Now,
                    expireTimestamp = expireTimestamp
                };
                logger.debug("Add to response callback : {0}", msgIndex);
                _responseWaiters.Add(msgIndex, waiter);
            }


            int expireSeconds = (int)(expireTimestamp - _startTime).TotalSeconds; //超时时间
            AddMsgIndexToExpireZone(msgIndex, expireSeconds);




        }

        /// <summary>
        /// 可以保证 _expireTimeZone按时间从小到大排序后， 
        /// 从头到尾遍历，到第一个 != 0 ,那之后都是 ==0的，即没有超时的包
        /// </summary>
        /// <param name="expireSeconds"></param>
        void AddMsgIndexToExpireZone(int msgIndex,int expireSeconds)
        {

       

            // Linear scan: with buckets [12, 15, 20], seconds 17 inserts a new bucket before 20,
            // seconds 15 joins the existing bucket, and seconds 25 is appended at the end.
            lock (_expireTimeZone)
            {
                //保证添加完后，列表是按expireSeconds从小到大排序
                for (int i = 0; i < _expireTimeZone.Count; i++)
                {
                    Timezone zone = _expireTimeZone[i];

                     

                    if (zone.seconds == expireSeconds)
                    {
                        zone.msgIndexes.Add(msgIndex);
                        return;
                    }
                    else if (zone.seconds > expireSeconds)
                    {
                        Timezone insertedZone = new Timezone();
                        insertedZone.seconds = expireSeconds;
                        insertedZone.msgIndexes.Add(msgIndex);
                        _expireTimeZone.Insert(i, insertedZone);
                        return;
                    }
                }

                Timezone appendedZone = new Timezone();
                appendedZone.seconds = expireSeconds;
                appendedZone.msgIndexes.Add(msgIndex);
                _expireTimeZone.Add(appendedZone);

             
            }

           


        }



        private bool ContainsResponseWaiter(int msgIndex)
        {
            lock (_responseWaiters)
            {
                return _responseWaiters.ContainsKey(msgIndex);
            }
        }
        /// <summary>
        /// Peeks without removing; code that then calls the waiter must still claim it through
        /// GetAndRemoveResponseWaiter.
        /// </summary>
        private ResponseWaiter GetResponseWaiter(int msgIndex)
        {
            lock (_responseWaiters)
            {
                if (!_responseWaiters.ContainsKey(msgIndex))
                {
                    return null;
                }
                return _responseWaiters[msgIndex];
            }
        }

        /// <summary>
        /// Reply, timeout and Cancel all meet here under one lock, and only the first caller gets
        /// the waiter.
        /// </summary>
        private ResponseWaiter GetAndRemoveResponseWaiter(int msgIndex)
        {
            lock (_responseWaiters)
            {
                if (!_responseWaiters.ContainsKey(msgIndex))
                {
                    return null;
                }
                ResponseWaiter waiter = _responseWaiters[msgIndex];
                _responseWaiters.Remove(msgIndex);
                logger.debug("get and remove response waiter:{0}", msgIndex);
                return waiter;
            }
        }
     

        /// <summary>
        /// 本方法要注意线程安全问题，必须要用消息队列
        /// </summary>
        /// <param name="message"></param>
        public void ProcessMessage(TMessage message)
        {
            // Only queues; messages are dispatched on the response thread in arrival order, up to
            // about 100 ms later when the thread is idle.
            lock (_receivedMessages)
            {
                logger.debug("ProcessMessage : {0}", message);
                _receivedMessages.Add(message);
            }
        }

        /// <summary>
        /// 取消请求，线程安全
        /// </summary>
        /// <param name="msgIndex"></param>
        /// <returns></returns>
        public bool Cancel(int msgIndex)
        {
            logger.debug("cancel request,msgIndex = {0} ", msgIndex);
            // Removes the waiter without calling its callback and returns true only if it was
            // still pending; its index stays in its bucket and is skipped when that bucket
            // expires.
            var waiter = GetAndRemoveResponseWaiter(msgIndex);
            return waiter != null;
        }

        /// <summary>
        /// 消息管线中是否存在尚未收到响应的消息
        /// </summary>
        /// <param name="msgIndex"></param>
        /// <returns></returns>
        public bool IsPending(int msgIndex)
        {
            // True from registration until a reply, timeout, Cancel or Stop removes the waiter.
            return ContainsResponseWaiter(msgIndex);
        }

        /// <summary>
        /// A bucket: seconds are whole seconds since _startTime, and msgIndexes are the requests
        /// that expire then.
        /// </summary>
        public class Timezone
        {
            public int seconds;
            public List<int> msgIndexes = new List<int>();
        }
    }
}
