// Stand-in for UnityEngine.Networking.UnityWebRequest, its download handlers and its async
// operation: real file:// and http:// GETs (Transfer), finished on the main thread by the loop.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        internal Transfer transfer;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }
        public string method { get; set; }

        DownloadHandler _downloadHandler;
        public DownloadHandler downloadHandler
        {
            get => _downloadHandler;
            set { _downloadHandler = value; if (value != null) value.request = this; }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            transfer = new Transfer(url);
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            AssetsLoop.Add(() =>
            {
                if (!transfer.isDone) return false;
                op.Finish();
                return true;
            });
            return op;
        }

        public bool isDone => transfer != null && transfer.isDone;

        /// <summary>-1 before the request is sent.</summary>
        public float downloadProgress => transfer == null ? -1f : transfer.progress;

        /// <summary>Null on success; a network error, or "HTTP/1.1 404 Not Found" for an HTTP error status.</summary>
        public string error => !isDone ? null : transfer.networkError ?? (transfer.isHttpError ? "HTTP/1.1 " + transfer.responseCode + " " + transfer.status : null);
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;

        public byte[] data => request != null && request.isDone ? request.transfer.data : null;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }
}
