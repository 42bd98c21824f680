// Stand-in for the engine's download backend under WWW and UnityWebRequest: file:// URLs are read
// at once, http:// and https:// URLs are fetched for real on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    /// <summary>One download. The worker thread fills the fields and sets <see cref="isDone"/> last.</summary>
    internal sealed class Transfer
    {
        internal readonly string url;
        readonly string _saveTo;
        volatile bool _done;
        long _received, _length = -1;
        internal byte[] data;
        internal string networkError;
        internal long responseCode;
        internal string status;

        /// <param name="saveTo">A file the downloaded data is written to on success (the asset bundle cache).</param>
        internal Transfer(string url, string saveTo = null)
        {
            this.url = url;
            _saveTo = saveTo;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(new Uri(url).LocalPath);
            }
            else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                new Thread(Fetch) { IsBackground = true, Name = "Transfer " + url }.Start();
            }
            else
            {
                networkError = "URL is malformed or its scheme is not supported: " + url;
                _done = true;
            }
        }

        internal bool isDone => _done;
        internal bool isHttpError => responseCode >= 400;
        internal float progress => _done ? 1f : _length > 0 ? Interlocked.Read(ref _received) / (float)_length : 0f;

        void ReadFile(string path)
        {
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
                responseCode = 200;
                Save();
            }
            else networkError = "Cannot connect to destination host";
            _done = true;
        }

        void Fetch()
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = null;
                // A request that gets no answer within 30 seconds fails here with the network
                // error "Cannot connect to destination host", because the timeout's WebException
                // carries no response. Unity's UnityWebRequest, whose timeout of 0 by default sets
                // no limit, keeps waiting instead.
                request.Timeout = request.ReadWriteTimeout = 30000;
                using (var response = (HttpWebResponse)request.GetResponse()) Read(response);
                Save();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                using (response) Read(response);
            }
            catch (Exception)
            {
                networkError = "Cannot connect to destination host";
            }
            _done = true;
        }

        void Read(HttpWebResponse response)
        {
            responseCode = (long)response.StatusCode;
            status = response.StatusDescription;
            _length = response.ContentLength;
            var body = new MemoryStream();
            using (var s = response.GetResponseStream())
            {
                var buffer = new byte[16384];
                for (int n; (n = s.Read(buffer, 0, buffer.Length)) > 0;)
                {
                    body.Write(buffer, 0, n);
                    Interlocked.Add(ref _received, n);
                }
            }
            data = body.ToArray();
        }

        void Save()
        {
            if (_saveTo == null || isHttpError || !AssetBundle.IsBundleData(data)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(_saveTo));
            File.WriteAllBytes(_saveTo, data);
        }
    }

    /// <summary>Finishes the stand-in's asynchronous operations on the main thread, once a frame after LateUpdate.</summary>
    internal static class AssetsLoop
    {
        static readonly List<Func<bool>> _pending = new List<Func<bool>>();

        static AssetsLoop()
        {
            PlayerLoop.onLateFrame += Poll;
            PlayerLoop.onReset += _pending.Clear;
        }

        /// <summary>Calls <paramref name="finish"/> each frame until it returns true.</summary>
        internal static void Add(Func<bool> finish) { _pending.Add(finish); }

        static void Poll()
        {
            foreach (var f in _pending.ToArray())
                if (f()) _pending.Remove(f);
        }
    }
}
