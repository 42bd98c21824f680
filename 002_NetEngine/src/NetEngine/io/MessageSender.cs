using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;

using NetEngine.session;

namespace NetEngine.io
{
	/// <summary>
	/// Callers on any thread queue messages. One background thread writes them to the socket, each
	/// prefixed with its length.
	/// </summary>
	public class MessageSender
	{
		private static ILogger logger = LogUtils.getLogger (typeof(MessageSender));

		public MessageSender (TcpClient client)
		{
			this._client = client;
		}

		public event Action onConnectionBroken;

		public void Start ()
		{
			this._broken = false;
			_sendingThread = new Thread (() => {
				while (!this._broken)
                {
                    // The queue is moved into a private list under the lock, so slow socket writes
                    // never block callers adding messages.
                    lock (_toBeSendMessages)
                    {
                        _sendingMessages.AddRange(_toBeSendMessages);
                        _toBeSendMessages.Clear();
                    }
					//list must be sortd by msg index(send by index ascending order)
					try{
						foreach (TMessage message in _sendingMessages) {
							// Stops at the first failed send. The rest of that batch is dropped by
							// the Clear in finally.
							if (!Send(message))
								break;
						}
					}catch(Exception e){
						logger.error(e);
					}finally{
						_sendingMessages.Clear();
					}

                    //set sleep if nothing to be sent
                    bool needSleep = false;

                    lock (_toBeSendMessages)
                    {
                        if (this._toBeSendMessages.Count == 0)
                            needSleep = true;
                    }
                    
                    // Sleeps 100 ms only when nothing new has been queued, so a burst is sent
                    // without pauses.
                    if(needSleep)
                        Thread.Sleep (100);
				}
			});
			_sendingThread.Start ();
		}

		public void Stop ()
		{
			if (_sendingThread == null)
				return;
			try{
				_sendingThread.Abort ();
				_sendingThread.Join();
			}catch(Exception e){
				logger.error(e);
			}finally{
				_sendingThread = null;
			}
		}

		private bool Send (TMessage message)
		{
			if (isBroken) {
				logger.error ("MessageSender is broken!");
				return false;
			}
				
			byte[] data = message.toBytes ();
			try {
				// Frame layout: a 4-byte big-endian body length, then the body. A 9-byte body goes
				// out as 13 bytes starting 00 00 00 09.
				byte[] headBytes = BinUtils.toByteArray (data.Length);
                int totalBytes = headBytes.Length + data.Length;

                // The pooled buffer can be longer than the frame, so only totalBytes are written.
                byte[] sendingBuffer = RequestBuffer(totalBytes);
                Array.Copy(headBytes, 0, sendingBuffer, 0, headBytes.Length);
                Array.Copy(data, 0, sendingBuffer, headBytes.Length, data.Length);
                
                //发送头为长度 
                try{
					logger.debug ("Begin send message {0}", message.msgIdx);
					_client.GetStream ().Write (sendingBuffer, 0, totalBytes);
					logger.debug ("Send message {0} success,wait callback", message.msgIdx);
                    _totalSendBytes += totalBytes;
					return true;
				}catch(Exception ex){
					logger.error (ex);
					this._broken = true;
					if (onConnectionBroken != null)
						onConnectionBroken ();
				}
				finally{
                    ReleaseBuffer(sendingBuffer);
                }
			}catch(Exception e){
				logger.error (e);
				
				if (onConnectionBroken != null)
					onConnectionBroken ();
			}
			return false;
		}

		private int _maxTryCount = 3;

		public int maxTryCount {
			get {
				return _maxTryCount;
			}
			set { 
				_maxTryCount = value;
			}
		}

		//用户ID
		public int uid{ get;set; }

		public int SendRequestAsync (TMessage message, Action<int> onIndexed)
		{
			// Request indices start at 0 and grow by one per request. SendInfoAsync keeps whatever
			// msgIdx the message already has.
			message.msgIdx = _msgIndex ++;
			message.userId = this.uid;
			logger.debug ("send request {0}", message);
			// The callback runs before the message is queued, so the caller has its index before
			// the message can be written.
			onIndexed (message.msgIdx);
			lock (_toBeSendMessages) {
				_toBeSendMessages.Add (message);
			}
			return message.msgIdx;
		}

		public int SendInfoAsync (TMessage message)
		{
			message.userId = this.uid;
			logger.debug ("send info {0}", message);
			lock (_toBeSendMessages) {
				_toBeSendMessages.Add (message);
			}
			return message.msgIdx;
		}

		public bool isBroken{ get { return this._broken; } }

        public int totalSendBytes
        {
            get
            {
                return _totalSendBytes;
            }
        }

        List<TMessage> _toBeSendMessages = new List<TMessage> ();
		List<TMessage> _sendingMessages = new List<TMessage> ();

		int _msgIndex;
		TcpClient _client;
		Thread _sendingThread;
		bool _broken;
		volatile int _totalSendBytes;

		object _sendLock = new object ();

		private List<byte[]> _freeBuffers = new List<byte[]> ();
		private List<byte[]> _usingBuffers = new List<byte[]> ();
		private Object _bufferLock = new Object();
		private byte[] RequestBuffer(int bufferSize){
			lock (_bufferLock) {
				byte[] result = null;
				if (_freeBuffers.Count == 0) {
					// New buffers are at least 1024 bytes so they can be reused for later small
					// frames.
					int len = bufferSize < 1024 ? 1024 : bufferSize;
					result = new byte[len];
					_usingBuffers.Add (result);
					return result;
				}
				result = _freeBuffers [0];
				_freeBuffers.RemoveAt (0);
				// A pooled buffer that is too small is replaced by an exact-size one, and the
				// small one leaves the pool.
				if (result.Length < bufferSize) {
					result = new byte[bufferSize];
				}
				_usingBuffers.Add (result);
				return result;
			}
		}

		private void ReleaseBuffer(byte[] buffer){
			lock (_bufferLock) {
                _usingBuffers.Remove(buffer);
				_freeBuffers.Add (buffer);
			}
		}

		public int totalBufferCount{
			get { 
				lock (_bufferLock) {
					return _freeBuffers.Count + _usingBuffers.Count;
				}
			}
		}

		public int totalBufferBytes{
			get {
				lock (_bufferLock) {
					int bytes = 0;
					foreach (byte[] bb in _freeBuffers) {
						bytes += bb.Length;
					}
					foreach (byte[] bb in _usingBuffers) {
						bytes += bb.Length;
					}
					return bytes;
				}
			}
		}

	}
}
