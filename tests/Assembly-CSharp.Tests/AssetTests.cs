using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Asset bundles (AssetBundleGroup, AssetBundleLoader, CrossAssetBundleGroup, GameRes), build settings and the small stores.</summary>
public class AssetTests : EngineTest
{
    public AssetTests()
    {
        // The project keeps its registries in statics; a new play session starts with them empty.
        foreach (var (type, field) in new[] { (typeof(AssetBundleLoader), "_assetsNameToBundleName"), (typeof(AssetBundleLoader), "_enabledLoaders"),
                                              (typeof(AssetBundleGroup), "_dict"), (typeof(GameRes), "_resGroupMap") })
            ((IDictionary)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    static string SA(string file) { return Application.streamingAssetsPath + "/" + file; }

    static AssetBundleBuilder Bundle(string name, string path, string text) { return new AssetBundleBuilder(name).Add(path, text); }

    /// <summary>Ticks until <paramref name="done"/> holds, sleeping a little each frame for the download threads.</summary>
    static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            PlayerLoop.Tick(0.02f);
            Thread.Sleep(2);
        }
        Assert.True(done(), "timed out");
    }

    static string Text(Object asset) { return ((TextAsset)asset).text; }

    /// <summary>An HTTP server on 127.0.0.1 serving files by path and counting the requests.</summary>
    sealed class Server : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        readonly List<string> _requests = new List<string>();
        public readonly string url;

        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public byte[] this[string path] { set { lock (_files) _files[path] = value; } }

        public int Requests(string path) { lock (_files) return _requests.Count(r => r == path); }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = _listener.GetContext(); }
                catch (Exception) { return; }
                byte[] body;
                lock (_files)
                {
                    string path = c.Request.Url.AbsolutePath.TrimStart('/');
                    _requests.Add(path);
                    _files.TryGetValue(path, out body);
                }
                c.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }

    [Fact]
    public void GroupLoadsManifestAndAllBundlesFromStreamingAssets()
    {
        var hUi = Bundle("ui", "Assets/UI/Hello.txt", "hello").Save(SA("ui"));
        var hLua = Bundle("lua", "Assets/Lua/main.lua.txt", "return 1").Save(SA("lua"));
        new AssetBundleBuilder("main").AddManifestEntry("ui", hUi).AddManifestEntry("lua", hLua, "ui").Save(SA("main"));

        var group = AssetBundleGroup.CreateManager("main");
        var manifestReq = group.LoadManifest(null);
        WaitFor(() => manifestReq.isDone);
        Assert.True(manifestReq.success);
        Assert.Equal(new[] { "ui", "lua" }, group.manifest.GetAllAssetBundles());
        Assert.True(group.GetBundleLoader("lua").isInternal);

        var req = group.LoadAllAssetBundles();
        object value = "not done";
        req.AddOnDone(v => value = v);
        WaitFor(() => req.isDone);
        Assert.True(req.success);
        Assert.Null(value);
        Assert.Equal(new[] { "ui", "lua" }, group.loadedBundleNames);

        Assert.True(GameRes.ContainsAsset("Assets/UI/Hello.txt"));
        Assert.False(GameRes.ContainsAsset("Assets/UI/Other.txt"));
        Assert.Equal("hello", Text(GameRes.Load("Assets/UI/Hello.txt", typeof(TextAsset))));
        Object loaded = null;
        GameRes.LoadAsync("assets/lua/main.lua.txt", typeof(TextAsset), o => loaded = o);
        Assert.Null(loaded);
        Run(0.1f);
        Assert.Equal("return 1", Text(loaded));
        Assert.True(group.Contains("assets/lua/main.lua.txt", out var bundleName));
        Assert.Equal("lua", bundleName);

        bool late = false;
        req.AddOnDone(v => late = true);
        Assert.True(late);
    }
}
