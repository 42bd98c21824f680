/*
 * Serves GET and POST on a free loopback port from one background thread, recording request paths
 * and POST bodies under a single lock that test threads share through Requests and posts. The
 * constructor finds the port, starts the listener and the thread, and Dispose closes the listener,
 * which ends the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// An HTTP server on 127.0.0.1 and a free port: GET serves files by path (404 for others) and counts
/// the requests; POST bodies are kept and answered with <see cref="postStatus"/>. A GET is answered
/// only while <see cref="answering"/> is set.
/// </summary>
sealed class HttpTestServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();
    readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
    readonly List<string> _requests = new List<string>();
    readonly List<string> _posts = new List<string>();
    public readonly string url;
    public volatile int postStatus = 200;
    public readonly ManualResetEvent answering = new ManualResetEvent(true);

    public HttpTestServer()
    {
        // Binding to port 0 lets the system pick a free port, which is read and released for
        // HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        _listener.Prefixes.Add(url);
        _listener.Start();
        // A background thread does not keep the process alive after the tests.
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public byte[] this[string path] { set { lock (_files) _files[path] = value; } }

    public int Requests(string path) { lock (_files) return _requests.Count(r => r == path); }

    /// <summary>
    /// Returns a copy taken under the lock, so callers can read it while the server thread adds to
    /// it.
    /// </summary>
    public string[] posts { get { lock (_files) return _posts.ToArray(); } }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = _listener.GetContext(); }
            catch (Exception) { return; }
            byte[] body = null;
            if (c.Request.HttpMethod == "POST")
            {
                var text = new StreamReader(c.Request.InputStream).ReadToEnd();
                lock (_files) _posts.Add(text);
                // Read for each POST; volatile makes a change from the test thread visible here.
                c.Response.StatusCode = postStatus;
                body = Encoding.UTF8.GetBytes("{}");
            }
            else
            {
                // Requests are handled one at a time, so a held GET also holds any request behind
                // it.
                answering.WaitOne();
                lock (_files)
                {
                    // The path loses its leading slash to match the keys, e.g. "/main.obb" becomes
                    // "main.obb".
                    string path = c.Request.Url.AbsolutePath.TrimStart('/');
                    _requests.Add(path);
                    _files.TryGetValue(path, out body);
                }
                c.Response.StatusCode = body == null ? 404 : 200;
            }
            if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
    }

    public void Dispose() { _listener.Close(); }
}
