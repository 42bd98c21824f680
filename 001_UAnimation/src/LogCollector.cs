/*
 * Captures error, assert and exception messages from Unity's threaded log callback and posts them
 * as JSON batches from a background thread. The component subscribes while enabled and forwards
 * each message to a LogProcesser, which drops duplicates, queues raw entries and, on its own
 * thread, moves them into a send list, wraps them with device metadata and posts them
 * synchronously. The send list is cleared only after a non-null response. On Stop, pending entries
 * are written to a file under the persistent data path and read back on the next Start, so unsent
 * logs survive a restart. Receive queues entries even before Initialize, but nothing is posted
 * until Initialize starts the thread.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System.Threading;
using System.Net;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.Profiling;

public class LogCollector : MonoBehaviour
{
    public string postUrl;
    public bool debugOn;

    private volatile int _sendLogCount;

    public string gameMode;
    public long gameVersion;

    public int maxTryCount = 3;
    public int batchCount = 10;

    [SerializeField]
    private int _maxCacheCount = 100;

    [SerializeField]
    private int _maxLogCountPerSession = 100;

	LogCollector.LogProcesser _processer = new LogProcesser();

	[SerializeField]
	private bool _autoStart = true;

	void Awake()
	{
		// Keeps the collector alive across scene loads, so its log subscription and the
		// processer's thread are not torn down by a scene change.
		GameObject.DontDestroyOnLoad(gameObject);
	}

    void Start()
    {
		Debug.LogFormat("[LogCollector] Post url = {0}", postUrl);
		Debug.LogFormat("[LogCollector] Cache Path:{0}", CachePath);
			
		// With auto start off, a caller has to call Initialize itself, for example to pass its own
		// URL or metadata.
		if (_autoStart)
		{
			Initialize();
		}
    }

	/// <summary>
	/// Does nothing if the processer is already running, so repeated calls keep the first URL and
	/// metadata. A null url falls back to postUrl, and null meta is built from the current device
	/// plus the gameMode and gameVersion fields.
	/// </summary>
	public void Initialize(string url = null, MetaInfos meta = null)
	{
		if (_processer.running)
			return;

		if (url == null)
		{
			url = postUrl;
		}

		if (meta == null)
		{
			meta = new MetaInfos
			{
				udid = SystemInfo.deviceUniqueIdentifier,
				os = Application.platform.ToString(),
				deviceModel = SystemInfo.deviceModel,
				osVersion = Util.GetOSVersion(),
				machineName = System.Environment.MachineName,
				deviceUserName = System.Environment.UserName,
				gameMode = gameMode,
				gameVersion = gameVersion
			};
		}

		_processer.ConfigMeta(meta);
		_processer.Start(url);
	}

    /// <summary>
    /// Single cache file shared by every LogProcesser instance; Stop overwrites it and Start reads
    /// it back.
    /// </summary>
    static string CachePath
    {
        get
        {
            return Application.persistentDataPath + "/cache_exceptions.txt";
        }
    }

    public static void LogToFile(string log)
    {
    }

    /// <summary>
    /// Unity calls this from whichever thread logged the message, which is why Receive locks its
    /// collections.
    /// </summary>
    void LogMessageReceived(string condition, string stackTrace, LogType type)
    {
		_processer.Receive(condition, stackTrace, type);
    }

	/// <summary>
	/// Stopping here writes any unsent entries to the cache file before the object goes away.
	/// </summary>
	void OnDestroy()
    {
        _processer.Stop();
    }

    /// <summary>
    /// Subscribing in OnEnable and removing in OnDisable means messages logged while the component
    /// is disabled are never collected.
    /// </summary>
    void OnEnable()
    {
        Application.logMessageReceivedThreaded += LogMessageReceived;
    }

    void OnDisable()
    {
        Application.logMessageReceivedThreaded -= LogMessageReceived;
    }

    #region 자료 구조

    [Serializable]
    public class Log
    {
        public string exceptionDetail;
        public LogType exceptionType;
        public string id;
        public long timestamp;
        public string summary;

        /// <summary>
        /// Hash of the summary line, computed in MakeLog.
        /// </summary>
        public int hash;
    }

    [Serializable]
    public class BatchLog
    {
        public List<Log> logs;
        public string device;

        public string deviceName;
        public string deivceUserName;
        public string os;
        public string osVersion;
        
        /// <summary>
        /// Filled from the device's unique identifier in the metadata.
        /// </summary>
        public string guid;

        public long gameVersion;
        public string gameMode;
    }

    public class MetaInfos
    {
        public string gameMode;
        public long gameVersion;

        public string deviceModel;
        public string os;
        public string udid;
        public string osVersion;
        public string machineName;
        public string deviceUserName;
    }
    #endregion

    public class LogProcesser
    {
        public struct RawLog
        {
            public LogType type;
            public string condition;
            public string stackTrace;
        }

        /// <summary>
        /// Count of accepted messages, compared with _maxLogCountPerSession in Receive; nothing
        /// here resets it.
        /// </summary>
        private volatile int _sendLogCount = 0;
        private Thread _thread;
        private MetaInfos _meta;
        private bool _running;
        private string _url;

        /// <summary>
        /// Epoch for currentTimestamp, which returns the milliseconds elapsed since this moment in
        /// UTC.
        /// </summary>
        static DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Minimum send-list size for any pass after the first; at 1, a single queued entry
        /// triggers a post.
        /// </summary>
        private int _batchLogSize = 1;
        private int _maxLogCountPerSession = 100;
        private int _maxReceiveQueueSize = 10;
        private int _maxSendQueueSize = 10;

        /// <summary>
        /// Hashes of accepted conditions; a message whose condition hashes to an existing entry is
        /// dropped for the rest of the session.
        /// </summary>
        private HashSet<int> _duplicationLogHash = new HashSet<int>();
        /// <summary>
        /// Receive fills _receivedLogs on the logging threads, and the worker thread drains it into
        /// _sendingLogs, which holds what the next post will carry.
        /// </summary>
        private List<RawLog> _receivedLogs = new List<RawLog>();
        private List<RawLog> _sendingLogs = new List<RawLog>();

        /// <summary>
        /// Lets the first loop pass after Start post restored cache entries regardless of
        /// _batchLogSize.
        /// </summary>
        private bool _initializeSend = true;

        private long currentTimestamp
        {
            get
            {
                return (long)(DateTime.UtcNow - UnixStartTime).TotalMilliseconds;
            }
        }

        public int maxLogCountPerSession
        {
            set
            {
                _maxLogCountPerSession = value;
            }
        }

        public int maxReceiveQueueSize
        {
            set
            {
                _maxReceiveQueueSize = value;
            }
        }

        public int maxSendQueueSize
        {
            set
            {
                _maxSendQueueSize = value;
            }
        }

        public void ConfigMeta(MetaInfos meta)
        {
            _meta = meta;
        }

        public bool running
		{
			get
			{
				return _running;
			}
		}

		public void Start(string url)
		{
			if (running)
			{
				Debug.LogError("LogProcesser is Running. Can not duplicatio start. stop it first");
				return;
			}

			Debug.Log("[LogCollector] Start");

            // Restores cached entries into the send list before the thread starts, so the first
            // pass can resend them.
            LoadCachedLogs();

			_url = url;
            _initializeSend = true;
			_running = true;

			_thread = new Thread(OnThreadRun);
			_thread.Start();
		}

		/// <summary>
		/// Clearing _running ends the loop at its next check, and Abort interrupts a pass in
		/// progress; whatever is still in the send list is then cached.
		/// </summary>
		public void Stop()
		{
			_running = false;
			if (_thread != null)
				_thread.Abort();

            CacheSendingLogs();
		}

        /// <summary>
        /// Overwrites the cache file with the current send list, an empty list included, and clears
        /// the list even if the write failed.
        /// </summary>
        private void CacheSendingLogs()
        {
            lock (_sendingLogs)
            {
                try
                {
                    var content = JsonMapper.ToJson(_sendingLogs);
                    File.WriteAllText(CachePath, content);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    _sendingLogs.Clear();
                }
            }
        }

        /// <summary>
        /// If no cache file exists, the send list is left as it is; an unreadable or unparsable
        /// file yields an empty list.
        /// </summary>
        private void LoadCachedLogs()
        {
            try
            {
                if (File.Exists(CachePath))
                {
                    var content = File.ReadAllText(CachePath);
                    _sendingLogs = JsonMapper.ToObject<List<RawLog>>(content);
                }
            }
            catch (Exception)
            {
                _sendingLogs = new List<RawLog>();
            }
        }

		/// <summary>
		/// Each pass runs about once a second: it moves queued entries into the send list, decides
		/// whether there is enough to send, then posts the whole send list in one request.
		/// </summary>
		private void OnThreadRun()
		{			
			const int SLEEP_TIME = 1000;
			while (_running)
			{
				lock (_receivedLogs)
				{
					// Takes the oldest entries first; with a limit of 10 and 4 entries already
					// waiting to be sent, at most 6 are moved and the rest stay queued.
					while (_sendingLogs.Count < _maxSendQueueSize && _receivedLogs.Count > 0)
					{
						_sendingLogs.Add(_receivedLogs[0]);
						_receivedLogs.RemoveAt(0);
					}
				}

                // On the first pass an empty send list just waits, while a non-empty one, such as
                // restored cache entries, is posted at once.
                if (_initializeSend)
                {
                    _initializeSend = false;
                    if (_sendingLogs.Count == 0)
                    {
                        Thread.Sleep(SLEEP_TIME);
                        continue;
                    }
                }
                else
                {
                    if (_sendingLogs.Count < _batchLogSize)
                    {
                        Thread.Sleep(SLEEP_TIME);
                        continue;
                    }
                }

				var batchLog = MakeBatchLog(_sendingLogs);
				var json = JsonMapper.ToJson(batchLog);
				var body = Encoding.UTF8.GetBytes(json);

                // A null result means the post failed or timed out; the send list is then kept,
                // and the same entries are posted again on a later pass, joined by newly moved
                // ones up to the limit.
                var res = Util.PostHttpSync(_url, body);
                if (res != null)
                {
                    lock (_sendingLogs)
                    {
                        _sendingLogs.Clear();
                    }
                }
                Thread.Sleep(SLEEP_TIME);
			}
		}

        /// <summary>
        /// Device fields are filled only when metadata was configured; device and deviceName both
        /// take the device model, and an empty game mode leaves gameMode null.
        /// </summary>
        private BatchLog MakeBatchLog(List<RawLog> rawLogs)
        {
            var batchLog = new BatchLog();
            batchLog.logs = new List<Log>();

            foreach (var raw in rawLogs)
            {
                batchLog.logs.Add(MakeLog(raw));
            }

            if (_meta != null)
            {
                batchLog.device = _meta.deviceModel;
                batchLog.deviceName = _meta.deviceModel;
                batchLog.deivceUserName = _meta.deviceUserName;
                batchLog.osVersion = _meta.osVersion;
                batchLog.os = _meta.os;
                batchLog.guid = _meta.udid;
                if (string.IsNullOrEmpty(_meta.gameMode) == false)
                {
                    batchLog.gameMode = _meta.gameMode;
                }
                batchLog.gameVersion = _meta.gameVersion;
            }
            return batchLog;
        }

        /// <summary>
        /// The timestamp is taken when the batch is built, not when the message arrived, and the id
        /// is new on every call, so a resent entry gets a fresh id and time.
        /// </summary>
        private Log MakeLog(RawLog raw)
        {
            var exception = string.Format("{0}\n{1}", raw.condition, raw.stackTrace);
            var timestamp = currentTimestamp;

            // Split always returns at least one element, so the summary is the condition's first
            // line; for example, condition "NullRef\nat X" gives the summary "NullRef".
            var exceptions = exception.Split('\n');
            var summary = string.Empty;
            if (exceptions.Length > 0)
                summary = exceptions[0];

            var hash = summary.GetHashCode();
            return new Log
            {
                id = Guid.NewGuid().ToString(),
                exceptionDetail = exception,
                timestamp = timestamp,
                exceptionType = raw.type,
                summary = summary,
                hash = hash
            };
        }

        /// <summary>
        /// Only Exception, Error and Assert messages pass; all other types are ignored.
        /// Deduplication keys on the condition text alone, so the same message with different stack
        /// traces counts once.
        /// </summary>
        public void Receive(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
            {
                var hash = condition.GetHashCode();
                lock (_duplicationLogHash)
                {
                    // The check runs before the increment, so with a limit of 100, counts 0
                    // through 100 pass and up to 101 distinct messages are accepted.
                    if (_sendLogCount > _maxLogCountPerSession || _duplicationLogHash.Contains(hash))
                        return;

                    _sendLogCount++;
                    _duplicationLogHash.Add(hash);
                }

                lock (_receivedLogs)
                {
                    _receivedLogs.Add(new RawLog { type = type, condition = condition, stackTrace = stackTrace });
                    // Keeps only the newest entries; with a limit of 10 and 11 queued, the oldest
                    // one is removed.
                    if (_receivedLogs.Count > _maxReceiveQueueSize)
                    {
                        _receivedLogs.RemoveRange(0, _receivedLogs.Count - _maxReceiveQueueSize);
                    }
                }
            }
        }
    }

    public static class Util
    {
        /// <summary>
        /// Strips the platform's prefix from SystemInfo.operatingSystem; Windows yields a fixed
        /// "0.0" and unlisted platforms yield "unsupported".
        /// </summary>
        public static string GetOSVersion()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return SystemInfo.operatingSystem.Replace("Android OS API-", string.Empty);
            		
                case RuntimePlatform.IPhonePlayer:
                    return SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
            		
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return SystemInfo.operatingSystem.Replace("Mac OS X ", string.Empty);
            		
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "0.0";

                default:
                    return "unsupported";
            }
        }

        /// <summary>
        /// Blocks the calling thread for up to the 8000 ms timeout and returns the response body,
        /// or null on any exception, which the worker loop treats as a failed send.
        /// </summary>
        public static string PostHttpSync(string url, byte[] body)
        {
            try
            {
                WebRequest request = HttpWebRequest.Create(url);
                request.Method = "POST";
                request.ContentLength = body.Length;
                request.Timeout = 8000;

                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                }

                using (WebResponse response = request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the request at once and does the post on a thread-pool thread; onCompleted
        /// receives true after the response body has been read and handed to LogToFile, and false
        /// on any exception.
        /// </summary>
        public static WebRequest PostHttp(string url, byte[] body, System.Action<bool> onCompleted)
        {
            WebRequest req = HttpWebRequest.Create(url);
            ThreadPool.QueueUserWorkItem(state =>
                {                
                    try
                    {
                        req.Method = "POST";

                        req.ContentLength = body.Length;
                        req.Timeout = 8000;

                        req.GetRequestStream().Write(body, 0, body.Length);
                        req.GetRequestStream().Close();

                        WebResponse response = req.GetResponse();

                        StreamReader sr = new StreamReader(response.GetResponseStream());
                        string json = sr.ReadToEnd();
                        LogCollector.LogToFile(json);

                        onCompleted(true);
                    }
                    catch (Exception)
                    {
                        onCompleted(false);
                    }
                });
            return req;
        }

        /// <summary>
        /// Uses only the last dot-separated part, so "1.2.37" gives 37; an empty, null or
        /// non-numeric input is logged and gives 0.
        /// </summary>
        public static long ParseGameVersionToLong(string gameVersion)
        {
            try
            {
                var rets = gameVersion.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                return int.Parse(rets[rets.Count - 1]);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
                return 0;
            }
        }
    }
}
