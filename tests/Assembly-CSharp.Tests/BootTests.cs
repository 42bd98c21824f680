/*
 * Drives the game's startup code inside the engine test harness and checks it through its public
 * effects. Most tests build Lua plugin bundles with Plugins and save them to StreamingAssets, then
 * call LuaManager.Setup, LoadBundles, LoadPluginEnv and LaunchPlugin in that order and read
 * results back from the Lua state. Other tests cover LuaScript binding GameObjects to Lua classes,
 * LogCollector posting to an HttpTestServer, the OBB step driven through UnityObbDownloader, the
 * battle simulator loaders, and a full GameBoot scene whose Countly events record each boot step.
 * Static registries and caches are shared by every test, so the constructor and ResetBootStatics
 * clear them first. Wait and Until keep a test waiting until a coroutine or condition completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Com.Unity3d.Plugin.Downloader;
using LitJson;
using SLua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The program's start: LuaManager and its plugins, LuaScript, LogCollector, the OBB step and the boot.</summary>
public class BootTests : EngineTest
{
    /// <summary>
    /// Reflection flags that reach static fields of any visibility, so the constructor and
    /// ResetBootStatics can reset private statics that would otherwise carry one test's state into
    /// the next.
    /// </summary>
    const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public BootTests()
    {
        // Registered first, so UnityObbDownloader.current is available to the OBB tests and to the
        // boot tests that read dummyActivityShown.
        UnityObbDownloader.Register();
        // The project keeps its registries and caches in statics; a new play session starts with them empty.
        foreach (var (type, field) in new[] { (typeof(AssetBundleLoader), "_assetsNameToBundleName"), (typeof(AssetBundleLoader), "_enabledLoaders"),
                                              (typeof(AssetBundleGroup), "_dict"), (typeof(GameRes), "_resGroupMap") })
            ((IDictionary)type.GetField(field, Static).GetValue(null)).Clear();
        // These fields hold references, so null puts them back in their first-use state: the next
        // use rebuilds the reference cache, the build setting instance, the OBB paths and the
        // download event handlers.
        foreach (var (type, field) in new[] { (typeof(LuaReferenceCache), "_dict"), (typeof(GameBuildSetting), "_instance"),
                                              (typeof(GooglePlayObbDownloadManager), "m_ExpansionFilePath"), (typeof(GooglePlayObbDownloadManager), "m_ObbPackage"),
                                              (typeof(GooglePlayObbDownloadManager), "downloadStateChanged"), (typeof(GooglePlayObbDownloadManager), "downloadProgressUpdate") })
            type.GetField(field, Static).SetValue(null, null);
        // m_ObbVersion is reset with a boxed 0 rather than null because it holds a number, not a
        // reference.
        typeof(GooglePlayObbDownloadManager).GetField("m_ObbVersion", Static).SetValue(null, 0);
        // Cleared so that only BootWaitsForTheObbDownloadFromTheTestUrl, which sets it, downloads
        // from a local server.
        GooglePlayObbDownloadManager.testDownloadURL = null;
    }

    /// <summary>
    /// Joins with "/" to give the StreamingAssets location of a bundle or manifest, e.g.
    /// SA("resupdater") is streamingAssetsPath + "/resupdater".
    /// </summary>
    static string SA(string file) { return Application.streamingAssetsPath + "/" + file; }

    /// <summary>
    /// Builds the LuaPlugins bundles from (bundle, asset path, text) entries and the manifest over
    /// them, saved to StreamingAssets when <paramref name="save"/>.
    /// </summary>
    static Dictionary<string, AssetBundleBuilder> Plugins(bool save, params (string bundle, string path, string text)[] assets)
    {
        // Keyed by bundle name, so several entries for one plugin share one builder.
        var bundles = new Dictionary<string, AssetBundleBuilder>();
        foreach (var a in assets)
        {
            // One builder is created per bundle name, however many files it gets: main.lua and
            // util/Helper.lua both go into the "resupdater" bundle in the first test.
            if (!bundles.ContainsKey(a.bundle)) bundles[a.bundle] = new AssetBundleBuilder(a.bundle);
            bundles[a.bundle].Add(a.path, a.text);
        }
        var manifest = new AssetBundleBuilder(LuaManager.LuaPluginsManifest);
        // The manifest names each bundle with its hash. LoadBundles fails when a listed bundle is
        // missing, as LuaManagerLoadBundlesFailsWithoutAManifestOrAPluginBundle shows by saving
        // the manifest alone.
        foreach (var b in bundles) manifest.AddManifestEntry(b.Key, b.Value.hash);
        if (save)
        {
            // Only saved bundles are seen by LoadBundles without URLs. Callers that pass false
            // save chosen parts to the cache instead.
            foreach (var b in bundles) b.Value.Save(SA(b.Key));
            manifest.Save(SA(LuaManager.LuaPluginsManifest));
        }
        // The manifest is added to the returned map after saving, so callers can also write it on
        // its own, e.g. to the temporaryCachePath folders that CheckIfNeedDownload looks at.
        bundles[LuaManager.LuaPluginsManifest] = manifest;
        return bundles;
    }

    static (string, string, string) Lua(string plugin, string file, string source)
    {
        // Puts the file under Assets/LuaPlugins/<plugin>/, e.g. Lua("resupdater",
        // "util/Helper.lua", ...) yields bundle "resupdater" with asset path
        // "Assets/LuaPlugins/resupdater/util/Helper.lua".
        return (plugin, "Assets/LuaPlugins/" + plugin + "/" + file, source);
    }

    /// <summary>
    /// Runs the routine as a coroutine on a fresh MonoBehaviour and waits until Finish flips the
    /// flag. A routine that never ends keeps Until waiting.
    /// </summary>
    static void Wait(IEnumerator routine)
    {
        bool finished = false;
        // StartCoroutine exists only on MonoBehaviour, so each call gets its own host object.
        var host = new GameObject("host").AddComponent<Host>();
        host.StartCoroutine(Finish(routine, () => finished = true));
        Until(() => finished);
    }

    /// <summary>
    /// Yielding an IEnumerator runs it as a nested coroutine, so done is called only after routine
    /// and everything it yields have finished.
    /// </summary>
    static IEnumerator Finish(IEnumerator routine, Action done) { yield return routine; done(); }

    class Host : MonoBehaviour { }

    // ---- LuaManager ------------------------------------------------------------------------

    [Fact]
    public void LuaManagerLoadsThePluginBundlesAndLaunchesAPluginInItsOwnEnvironment()
    {
        // resupdater's main loads Helper through UseFile and writes to _G; broken's main raises a
        // Lua error. This lets one run check both the success path and the failure path.
        Plugins(true,
            Lua("resupdater", "main.lua", "UseFile('Helper')\nfunction main() _G.launched = Helper.greet('boot') end"),
            Lua("resupdater", "util/Helper.lua", "Helper = {}\nfunction Helper.greet(s) return 'hello ' .. s end"),
            Lua("broken", "main.lua", "function main() error('plugin failed') end"));

        var progress = new List<float>();
        // Setup reports progress through the callback. The test expects the values to end at 1 and
        // never go down.
        Wait(LuaManager.Setup(progress.Add));
        Assert.Equal(1f, progress.Last());
        Assert.Equal(progress.OrderBy(p => p), progress);

        // With null URLs and version, the request uses the bundles saved to StreamingAssets above.
        var req = LuaManager.LoadBundles(null, null, null);
        Until(() => req.isDone);
        Assert.True(req.success);
        // Sorted because the order in which bundles load is not part of what is checked.
        Assert.Equal(new[] { "broken", "resupdater" }, LuaManager.bundleManager.loadedBundleNames.OrderBy(n => n));

        // In every test here, LoadPluginEnv runs after LoadBundles has finished and before any
        // LaunchPlugin.
        LuaManager.LoadPluginEnv();
        LuaManager.LaunchPlugin("resupdater");
        // launched was written to _G, so it reaches the global state L. Helper was defined as a
        // global inside the plugin, so it appears only in the resupdater environment. This shows
        // each plugin runs in its own environment.
        Assert.Equal("hello boot", LuaManager.L["launched"]);
        Assert.IsType<LuaTable>(LuaManager.FindLuaVar("resupdater", "Helper"));
        Assert.Null(LuaManager.L["Helper"]);
        Assert.Null(LuaManager.FindLuaVar("broken", "Helper"));

        // A Lua error in main comes out as a C# exception that carries the Lua message; an unknown
        // plugin name also throws.
        Assert.Contains("plugin failed", Assert.ThrowsAny<Exception>(() => LuaManager.LaunchPlugin("broken")).Message);
        Assert.ThrowsAny<Exception>(() => LuaManager.LaunchPlugin("none"));
    }

    [Fact]
    public void LuaManagerLoadBundlesFailsWithoutAManifestOrAPluginBundle()
    {
        // Nothing has been saved to StreamingAssets in this test, so the first LoadBundles has no
        // manifest to read.
        Wait(LuaManager.Setup(null));
        var req = LuaManager.LoadBundles(null, null, null);
        Until(() => req.isDone);
        Assert.False(req.success);

        // The manifest alone is saved, naming a "resupdater" bundle that is not on disk, and
        // loading still fails.
        var plugins = Plugins(false, Lua("resupdater", "main.lua", "function main() end"));
        plugins[LuaManager.LuaPluginsManifest].Save(SA(LuaManager.LuaPluginsManifest));
        req = LuaManager.LoadBundles(null, null, null);
        Until(() => req.isDone);
        Assert.False(req.success);
    }

    [Fact]
    public void CheckIfNeedDownloadAsksForUncachedVersionsAndLoadBundlesReadsCachedOnes()
    {
        // The shipped main sets version to 'shipped'. The newer build is kept in memory only, so
        // the cache can be filled step by step.
        Plugins(true, Lua("resupdater", "main.lua", "function main() _G.version = 'shipped' end"));
        var newer = Plugins(false, Lua("resupdater", "main.lua", "function main() _G.version = 'cached' end"));
        const string host = "http://127.0.0.1:9/";
        var manifestUrls = new[] { host + "LuaPlugins" };
        var resUrls = new Dictionary<string, List<string>> { { "resupdater", new List<string> { host + "resupdater" } } };
        Wait(LuaManager.Setup(null));

        bool? need = null;
        // No manifest URLs and version -1: the callback reports that nothing needs downloading.
        Wait(LuaManager.CheckIfNeedDownload(new string[0], -1, new Dictionary<string, List<string>>(), n => need = n));
        Assert.False(need);
        // Version 3 with an empty cache needs a download.
        Wait(LuaManager.CheckIfNeedDownload(manifestUrls, 3, resUrls, n => need = n));
        Assert.True(need);

        // A session before downloaded version 3 of the manifest, but not the bundle it names.
        newer[LuaManager.LuaPluginsManifest].Save(Path.Combine(Application.temporaryCachePath, "AssetBundles", "LuaPlugins", new Hash128(0, 0, 0, 3).ToString()));
        // A cached manifest alone is not enough while the bundle it lists is missing.
        Wait(LuaManager.CheckIfNeedDownload(manifestUrls, 3, resUrls, n => need = n));
        Assert.True(need);

        // Cached bundles live at temporaryCachePath/AssetBundles/<name>/<hash>. The manifest
        // folder uses a Hash128 holding its version (0,0,0,3 for version 3), while a plugin bundle
        // uses the hash the manifest records for it.
        newer["resupdater"].Save(Path.Combine(Application.temporaryCachePath, "AssetBundles", "resupdater", newer["resupdater"].hash.ToString()));
        Wait(LuaManager.CheckIfNeedDownload(manifestUrls, 3, resUrls, n => need = n));
        Assert.False(need);

        // With the same URLs and version and everything cached, LoadBundles reads the cached
        // bundles, so main reports 'cached' rather than the shipped 'shipped'.
        var req = LuaManager.LoadBundles(manifestUrls, 3, resUrls);
        Until(() => req.isDone);
        LuaManager.LoadPluginEnv();
        LuaManager.LaunchPlugin("resupdater");
        Assert.Equal("cached", LuaManager.L["version"]);
    }

    [Fact]
    public void LuaScriptGivesItsGameObjectAnInstanceOfTheClassItsGuidNames()
    {
        // refCache.json maps a guid to a Lua file path. "a1" names
        // Assets/LuaPlugins/battle/ui/HeroView.lua, i.e. plugin battle, class HeroView. "b2" names
        // Gone.lua, which no bundle contains.
        Plugins(true,
            ("refcache", "Assets/refCache.json", "{\"a1\":\"Assets/LuaPlugins/battle/ui/HeroView.lua\",\"b2\":\"Assets/LuaPlugins/battle/ui/Gone.lua\"}"),
            Lua("battle", "ui/HeroView.lua", "HeroView = { made = {} }\nfunction HeroView.new() local o = { Start = function(self) self.started = true end }; table.insert(HeroView.made, o); return o end"));
        Wait(LuaManager.Setup(null));
        var req = LuaManager.LoadBundles(null, null, null);
        Until(() => req.isDone);
        LuaManager.LoadPluginEnv();

        var go = new GameObject("hero");
        // The guid is set while the object is inactive. Unity defers Awake until activation, so
        // the component wakes with its guid in place.
        go.SetActive(false);
        go.AddComponent<LuaScript>().guid = "a1";
        go.SetActive(true);
        var other = new GameObject("other");
        other.SetActive(false);
        other.AddComponent<LuaScript>().guid = "a1";
        other.SetActive(true);

        // HeroView.new appends each object it makes to made, so made[1] is go's instance and
        // made[2] is other's (Lua arrays start at 1).
        var made = (LuaTable)((LuaTable)LuaManager.FindLuaVar("battle", "HeroView"))["made"];
        // Each LuaScript fills gameObject and transform on its own instance, not on the shared
        // class table.
        Assert.Same(go, ((LuaTable)made[1])["gameObject"]);
        Assert.Same(go.transform, ((LuaTable)made[1])["transform"]);
        Assert.Same(other, ((LuaTable)made[2])["gameObject"]);
        // the instance once stayed a local of Awake, and no message reached it
        Assert.Equal(true, ((LuaTable)made[1])["started"]);

        var errors = new List<string>();
        // Only error-level messages are kept; c is the message text.
        Application.LogCallback log = (c, s, t) => { if (t == LogType.Error) errors.Add(c); };
        Application.logMessageReceived += log;
        try
        {
            var gone = new GameObject("gone");
            gone.SetActive(false);
            gone.AddComponent<LuaScript>().guid = "b2";
            gone.SetActive(true);
        }
        finally { Application.logMessageReceived -= log; }
        // The missing class produces exactly one error, naming the plugin and class taken from the
        // mapped path (battle, Gone).
        Assert.Equal(new[] { "Can not find lua class in plugin = battle,class = Gone" }, errors);
    }

    // ---- LogCollector ----------------------------------------------------------------------

    static LogCollector Collector(string postUrl)
    {
        // The fields are set while the object is inactive, so they are in place when the collector
        // wakes on SetActive(true).
        var go = new GameObject("log");
        go.SetActive(false);
        var collector = go.AddComponent<LogCollector>();
        collector.postUrl = postUrl;
        collector.gameMode = "dev";
        collector.gameVersion = 7;
        go.SetActive(true);
        return collector;
    }

    [Fact]
    public void LogCollectorPostsErrorLogsAsJsonToItsUrl()
    {
        using (var server = new HttpTestServer())
        {
            var collector = Collector(server.url + "logs");
            // One frame runs before logging starts.
            PlayerLoop.Tick(0.02f);
            Debug.Log("only a log");
            Debug.LogWarning("only a warning");
            Debug.LogError("boom");
            Debug.LogError("boom");
            // A log and a warning come before two identical errors. The first post holds a single
            // entry, "boom", together with the mode and version given in Collector.
            Until(() => server.posts.Length > 0);

            var batch = JsonMapper.ToObject(server.posts[0]);
            Assert.Equal("dev", (string)batch["gameMode"]);
            Assert.Equal(7, (int)batch["gameVersion"]);
            Assert.Equal(1, batch["logs"].Count);
            Assert.Equal("boom", (string)batch["logs"][0]["summary"]);
            // Destroying and ticking once lets the collector finish its teardown before the server
            // is disposed.
            Object.Destroy(collector.gameObject);
            PlayerLoop.Tick(0.02f);
        }
    }

    [Fact]
    public void LogCollectorCachesWhatItCouldNotSendAndSendsItFirstNextTime()
    {
        using (var server = new HttpTestServer())
        {
            // Every POST is answered 500, so the collector's send fails.
            server.postStatus = 500;
            Directory.CreateDirectory(Application.persistentDataPath);
            var collector = Collector(server.url + "logs");
            PlayerLoop.Tick(0.02f);
            Debug.LogError("lost on the way");
            Until(() => server.posts.Length > 0);
            // Destroying the collector after the failed post leaves the error in
            // persistentDataPath/cache_exceptions.txt.
            Object.Destroy(collector.gameObject);
            PlayerLoop.Tick(0.02f);
            string cache = Path.Combine(Application.persistentDataPath, "cache_exceptions.txt");
            Assert.Contains("lost on the way", File.ReadAllText(cache));

            // The second collector reads that cache and sends it first: the first post it makes,
            // at index before, holds the lost log.
            server.postStatus = 200;
            int before = server.posts.Length;
            collector = Collector(server.url + "logs");
            PlayerLoop.Tick(0.02f);
            Until(() => server.posts.Length > before);
            Assert.Equal("lost on the way", (string)JsonMapper.ToObject(server.posts[before])["logs"][0]["summary"]);
            Object.Destroy(collector.gameObject);
            PlayerLoop.Tick(0.02f);
        }
    }

    // ---- The OBB step ----------------------------------------------------------------------

    static string MainObb { get { return Path.Combine(AndroidDevice.externalStorage, "Android/obb/com.example.game/main.1.com.example.game.obb"); } }

    /// <summary>
    /// The key, texts and bar are set through reflection before activation, so the manager wakes
    /// with its serialized fields filled. states collects the states the manager reports.
    /// </summary>
    static ObbDownloadManager Obb(List<GooglePlayObbDownloadManager.STATE> states)
    {
        var go = new GameObject("obb");
        go.SetActive(false);
        var obb = go.AddComponent<ObbDownloadManager>();
        obb.publicKey = new TextAsset("KEY");
        foreach (var f in new[] { "_stateText", "_progressText" }) SetField(obb, f, new GameObject(f).AddComponent<Text>());
        SetField(obb, "_progress", new GameObject("bar").AddComponent<Scrollbar>());
        go.SetActive(true);
        obb.onStateUpdate += states.Add;
        return obb;
    }

    /// <summary>
    /// Reads the text of one of the manager's private Text fields by name.
    /// </summary>
    static string Field(object o, string name) { return ((Text)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o)).text; }

    static Scrollbar Bar(ObbDownloadManager obb) { return (Scrollbar)typeof(ObbDownloadManager).GetField("_progress", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obb); }

    [Fact]
    public void ObbStepCompletesAtOnceWhenTheMainObbExists()
    {
        // A one-byte file at the main OBB path is enough for the step to count as done.
        File.WriteAllBytes(MainObb, new byte[] { 1 });
        var states = new List<GooglePlayObbDownloadManager.STATE>();
        var obb = Obb(states);
        obb.Begin();

        // Begin reports COMPLETED at once, stops downloading and disables the component, with the
        // bar full and no state text.
        Assert.Equal(new[] { GooglePlayObbDownloadManager.STATE.COMPLETED }, states.ToArray());
        Assert.False(obb.downloading);
        Assert.False(obb.enabled);
        Assert.Equal(1f, Bar(obb).size);
        Assert.Equal("", Field(obb, "_stateText"));
    }

    [Fact]
    public void ObbStepFollowsThePluginsDownloadService()
    {
        var states = new List<GooglePlayObbDownloadManager.STATE>();
        var obb = Obb(states);
        obb.Begin();
        // The downloader registered in the constructor; the test reports service states and
        // progress through it as the plugin's Java side would.
        var java = UnityObbDownloader.current;
        Assert.True(java.serviceStarted);
        // Begin passes the public key text to the download service.
        Assert.Equal("KEY", UnityDownloaderService.BASE64_PUBLIC_KEY);
        Assert.True(obb.downloading);

        PlayerLoop.Tick(0.1f);
        Assert.Equal(0f, Bar(obb).size);
        // Reported state 4 shows up as DOWNLOADING in states.
        java.ReportState(4);
        // 50 of 200 bytes is a fraction of 0.25; the speed 12.5 is shown at once as "12.5KB/s".
        java.ReportProgress(12.5f, 50, 200, 9);
        Assert.Equal("12.5KB/s", Field(obb, "_progressText"));
        // The bar moves toward 0.25 over time rather than jumping: halfway (0.125) after 0.5 s and
        // there by 1.5 s.
        Run(0.5f, 0.1f);
        Assert.Equal(0.125f, Bar(obb).size, 3);
        Run(1f, 0.1f);
        Assert.Equal(0.25f, Bar(obb).size, 3);

        int dummy = java.dummyActivityShown;
        // State 5 shows up as COMPLETED, fills the bar and shows the dummy activity once more.
        java.ReportState(5);
        Assert.Equal(new[] { GooglePlayObbDownloadManager.STATE.DOWNLOADING, GooglePlayObbDownloadManager.STATE.COMPLETED }, states.ToArray());
        Assert.Equal(1f, Bar(obb).size);
        Assert.Equal(dummy + 1, java.dummyActivityShown);
    }

    // ---- The battle simulator loaders ------------------------------------------------------

    class RecordingAction : BaseAction
    {
        public readonly List<object> seen = new List<object>();
        /// <summary>
        /// Records the global "replaced" when the scene action plays, showing which Lua code ran
        /// last before it.
        /// </summary>
        public override void Play(object param) { seen.Add(LuaManager.L["replaced"]); }
    }

    [Fact]
    public void SimulatorLoaderRunsInitDataThenReplacementsThenItsSceneAction()
    {
        Plugins(true, Lua("common", "main.lua", "function main() end"));
        var loader = new GameObject("simulator").AddComponent<BattleLocalSimulatorLoader>();
        loader.startFromBeginning = true;
        // initData sets initData = 5 and its main sets replaced to a string. The replacement main
        // then sets replaced = 5 + 1.
        loader.simulatorInitData = new TextAsset("initData = 5\nfunction main() replaced = 'by init data' end");
        loader.replaceLuaAssets = new[] { new BattleLocalSimulatorLoader.ReplaceLuaAsset { luaAsset = new TextAsset("function main() replaced = initData + 1 end"), path = "battle/replace.lua" } };
        var action = loader.gameObject.AddComponent<RecordingAction>();
        loader.scenLoaderAction = action;
        Until(() => action.seen.Count > 0);
        // 6.0 shows the replacement ran after initData and before the action. Lua numbers come
        // back as doubles.
        Assert.Equal(new object[] { 6.0 }, action.seen);
        // The loader switches UI assembly loading to FromAsset, and loads only the common bundle.
        Assert.Equal(UIAssemblyCache.LoadMode.FromAsset, UIAssemblyCache.loadMode);
        Assert.Equal(new[] { "common" }, LuaManager.bundleManager.loadedBundleNames);

        // Setting test runs testContent once and resets the flag: tested goes from nil to 1.
        loader.testContent = "tested = (tested or 0) + 1";
        loader.test = true;
        Run(0.1f);
        Assert.Equal(1.0, LuaManager.L["tested"]);
        Assert.False(loader.test);
    }

    [Fact]
    public void NoViewSimulatorLoaderLaunchesCommonThenRunsInitDataAndInitLua()
    {
        Plugins(true, Lua("common", "main.lua", "function main() _G.common = 'up' end"));
        var loader = new GameObject("simulator").AddComponent<BattleLocalSimulatorLoader_NoView>();
        // The result traces the order: common's main sets common = 'up', then initData gives 'up
        // with data', then initLua gives 'up with data and init'.
        loader.simulatorInitData = new TextAsset("initData = common .. ' with data'");
        loader.initLua = new TextAsset("final = initData .. ' and init'");
        Until(() => LuaManager.L != null && LuaManager.L["final"] != null);
        Assert.Equal("up with data and init", LuaManager.L["final"]);
    }

    // ---- The boot --------------------------------------------------------------------------

    class Scene
    {
        /// <summary>
        /// Holds the boot objects built by Boot so tests can inspect them after the run.
        /// </summary>
        public GameBoot boot;
        public Scrollbar progressBar;
        public Text des, progressText;
        public LogCollector logCollector;
        public Reporter reporter;
        public AudioSource launchMusic;
        public UIScene ui;
        public readonly List<string> progress = new List<string>();
    }

    static Text NewText(string name) { return new GameObject(name).AddComponent<Text>(); }

    /// <summary>
    /// Unity's part for the boot scene: the build setting, a device with the shipped LuaPlugins,
    /// and the scene's objects with GameBoot's serialized fields, waking as the scene loads.
    /// </summary>
    static Scene Boot(string mode, string bootPlugin, string logHost, bool obbExists = true)
    {
        Directory.CreateDirectory(Resources.folder);
        File.WriteAllText(Path.Combine(Resources.folder, "buildSetting.asset"), "{\"_mode\":\"" + mode + "\",\"_appVersion\":\"1.2.0.5\"}");
        Directory.CreateDirectory(Application.persistentDataPath);
        if (obbExists) File.WriteAllBytes(MainObb, new byte[] { 1 });

        var s = new Scene();
        var uiGo = new GameObject("Main");
        uiGo.SetActive(false);
        // Both pages sit under Main, with boot_page shown first; the boot test later expects
        // loading_login_page.
        foreach (var page in new[] { "boot_page", "loading_login_page" }) new GameObject(page).AddComponent<UIPage>().transform.SetParent(uiGo.transform, false);
        s.ui = uiGo.AddComponent<UIScene>();
        s.ui.defaultUIPage = "boot_page";
        SetField(s.ui, "_debugLogOn", false);

        var go = new GameObject("GameBoot");
        // GameBoot stays inactive until every field is set. Main is activated first, so the UI
        // scene exists before GameBoot wakes.
        go.SetActive(false);
        s.boot = go.AddComponent<GameBoot>();
        s.boot.bootPlugin = bootPlugin;
        s.boot.progressBar = s.progressBar = new GameObject("progress").AddComponent<Scrollbar>();
        s.boot.des = s.des = NewText("des");
        s.boot.progressText = s.progressText = NewText("percent");
        s.boot.obbDownloader = Obb(new List<GooglePlayObbDownloadManager.STATE>());
        s.boot.obbDownloader.publicKey = new TextAsset("KEY");
        s.boot.logCollector = s.logCollector = new GameObject("LogCollector").AddComponent<LogCollector>();
        s.boot.reporter = s.reporter = new GameObject("Reporter").AddComponent<Reporter>();
        s.boot.launchMusic = s.launchMusic = new GameObject("music").AddComponent<AudioSource>();
        // 441000 samples at 44100 Hz is a 10-second mono clip.
        s.launchMusic.clip = AudioClip.Create("launch", 441000, 1, 44100, false);
        // Only a "dev" entry is given. The dev boot test expects the collector enabled with this
        // host, and the release boots expect it disabled.
        SetField(s.boot, "_logSetting", new List<GameBoot.LogCollectorSetting> { new GameBoot.LogCollectorSetting { gameMode = "dev", host = logHost, enable = true } });
        // A Countly setting for the current platform, whose key the boot is expected to hand to
        // CountlyManager.
        SetField(s.boot, "_countlySetting", new List<GameBoot.CountlySetting> { new GameBoot.CountlySetting { platform = Application.platform, appKey = "countly-key" } });
        uiGo.SetActive(true);
        go.SetActive(true);
        return s;
    }

    /// <summary>Ticks until the boot plugin's Lua ran (or failed), keeping the percent text of each frame.</summary>
    static void RunBoot(Scene s)
    {
        // Each poll stores the percent text, so the test can check values seen along the way, such
        // as "100%". Polling ends once the boot records Boot_Run_Lua_Main, which also happens when
        // main then fails.
        Until(() =>
        {
            s.progress.Add(s.progressText.text);
            return CountlyManager.Instance.events.Any(e => e.key == "Boot_Run_Lua_Main");
        });
    }

    /// <summary>
    /// Countly event keys in the order they were recorded.
    /// </summary>
    static string[] Countly() { return CountlyManager.Instance.events.Select(e => e.key).ToArray(); }

    static void ResetBootStatics()
    {
        ((IDictionary)typeof(UISceneManager).GetField("_scenes", Static).GetValue(null)).Clear();
        // A null _isNewUser makes the next check decide anew. UUIDPATH is moved under
        // Application.root so the uuid file lives in this test's folders.
        typeof(StorageManager).GetField("_isNewUser", Static).SetValue(null, null);
        typeof(StorageManager).GetField("UUIDPATH", Static).SetValue(null, Path.Combine(Application.root, "uuid"));
        com.adjust.sdk.Adjust.startedConfig = null;
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    [Fact]
    public void BootRunsTheShippedBootPluginAndReportsEachStepForANewUser()
    {
        ResetBootStatics();
        Plugins(true, Lua("resupdater", "main.lua", "function main() _G.booted = 'shipped' end"));
        // A cached bundle description exists, but no st_app_version is stored, so it counts as
        // written by another app version.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "AssetBundles.json"), "{\"Manifests\":[]}");
        using (var server = new HttpTestServer())
        {
            var s = Boot("dev", "resupdater", server.url + "logs");
            // The extra tick after the Lua run lets the boot finish what comes after main.
            RunBoot(s);
            Run(0.1f);

            Assert.Equal("shipped", LuaManager.L["booted"]);
            Assert.Equal("countly-key", CountlyManager.Instance.appKey);
            Assert.Equal("YOUR_ADJUST_APP_TOKEN", com.adjust.sdk.Adjust.startedConfig.appToken);
            var steps = new[] { "Boot_CSharp", "Boot_StartObbDownload", "Boot_CompleteObbDownload", "Boot_Setup_Lua", "Boot_Decode_AssetBundles_JSON",
                                "Boot_CheckIfLuaNeedDownload", "Boot_Load_LuaAssets_Begin", "Boot_Load_LuaAssets_End", "Boot_Run_Lua_Begin", "Boot_Run_Lua_Main" };
            // As a new user, each step is recorded followed by its "New_" twin, e.g. Boot_CSharp
            // then New_Boot_CSharp. Firebase receives the same keys in the same order.
            Assert.Equal(steps.SelectMany(e => new[] { e, "New_" + e }), Countly());
            Assert.Equal(Countly(), Firebase.Analytics.FirebaseAnalytics.loggedEvents.Select(e => e.name));
            Assert.Equal("8192MB", CountlyManager.Instance.events[0].segmentation["memory"]);

            // The cached bundle description was saved by another app version: it is gone and this version noted.
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles.json")));
            Assert.Equal("1.2.0.5", PlayerPrefs.GetString("st_app_version"));

            Assert.Contains("100%", s.progress);
            // The text is the bar size times 100, truncated, with "%": a size of 0.999 would show
            // "99%".
            Assert.Equal(s.progressText.text, (int)(s.progressBar.size * 100) + "%");
            Assert.Equal("启动游戏...", s.des.text);
            Assert.True(s.logCollector.enabled);
            Assert.Equal(server.url + "logs", s.logCollector.postUrl);
            Assert.Equal("dev", s.logCollector.gameMode);
            Assert.Equal(5, s.logCollector.gameVersion);
            Assert.True(s.reporter.gameObject.activeSelf);
            Assert.True(s.launchMusic.isPlaying);
            // Music plays with a one-second delay.
            Assert.Equal(1f, s.launchMusic.playDelay);

            Assert.Equal("boot_page", UISceneManager.current.currentPageID);
            // The boot page is still shown until the game clock reaches 3.1 s, when it has become
            // loading_login_page. One second later the music object has been destroyed, which
            // Unity's == null reports.
            Run(3.1f - Time.time);
            Assert.Equal("loading_login_page", UISceneManager.current.currentPageID);
            Run(1f);
            Assert.True(s.launchMusic == null);
        }
    }

    [Fact]
    public void BootReadsTheCachedBundleDescriptionOfThisAppVersion()
    {
        ResetBootStatics();
        Plugins(true, Lua("resupdater", "main.lua", "function main() _G.booted = 'shipped' end"));
        var newer = Plugins(false, Lua("resupdater", "main.lua", "function main() _G.booted = 'updated' end"));
        const string host = "http://127.0.0.1:9/";
        string cache = Path.Combine(Application.temporaryCachePath, "AssetBundles");
        // Version 4 of the manifest and the newer bundle are cached under the folders
        // CheckIfNeedDownload reads. The description below lists LuaPlugins at version 4 next to
        // an unrelated "Other" manifest.
        newer[LuaManager.LuaPluginsManifest].Save(Path.Combine(cache, "LuaPlugins", new Hash128(0, 0, 0, 4).ToString()));
        newer["resupdater"].Save(Path.Combine(cache, "resupdater", newer["resupdater"].hash.ToString()));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "AssetBundles.json"),
            "{\"Manifests\":[{\"Name\":\"Other\",\"Urls\":[],\"Version\":1,\"Resources\":[]}," +
            "{\"Name\":\"LuaPlugins\",\"Urls\":[\"" + host + "LuaPlugins\"],\"Version\":4,\"Resources\":[{\"Name\":\"resupdater\",\"Urls\":[\"" + host + "resupdater\"]}]}]}");
        // The stored version matches the build setting, so the description is kept and used.
        PlayerPrefs.SetString("st_app_version", "1.2.0.5");

        var s = Boot("release", "resupdater", null);
        RunBoot(s);
        // 'updated' shows the cached bundles won over the shipped ones.
        Assert.Equal("updated", LuaManager.L["booted"]);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles.json")));
        // A release boot leaves the collector disabled, the reporter inactive and the description
        // text empty.
        Assert.False(s.logCollector.enabled);
        Assert.False(s.reporter.gameObject.activeSelf);
        Assert.Equal("", s.des.text);
    }

    [Fact]
    public void BootUsesTheShippedPluginsWhenTheCachedBundleDescriptionIsCutShort()
    {
        ResetBootStatics();
        Plugins(true, Lua("resupdater", "main.lua", "function main() _G.booted = 'shipped' end"));
        // The JSON stops partway through, and the boot falls back to the shipped plugins rather
        // than stopping.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "AssetBundles.json"), "{\"Manifests\":[{\"Name\":\"LuaPlug");
        PlayerPrefs.SetString("st_app_version", "1.2.0.5");

        RunBoot(Boot("release", "resupdater", null));
        Assert.Equal("shipped", LuaManager.L["booted"]);
    }

    [Fact]
    public void BootLogsThePluginThroughUnityAndRecordsItsFailureAsErrorLuaMain()
    {
        ResetBootStatics();
        // print gets two values, which reach Unity's log joined by a tab ("boot\t1"); error then
        // fails main.
        Plugins(true, Lua("resupdater", "main.lua", "function main() print('boot', 1) error('no network') end"));
        var s = Boot("release", "resupdater", null);
        var logs = new List<string>();
        Application.LogCallback log = (c, st, t) => logs.Add(t + ":" + c);
        Application.logMessageReceived += log;
        try { RunBoot(s); Run(0.1f); }
        finally { Application.logMessageReceived -= log; }

        // Error_Lua_Main is recorded exactly once with the Lua message as reason, together with an
        // Error_Lua event, and it is the last event recorded.
        var failed = CountlyManager.Instance.events.Single(e => e.key == "Error_Lua_Main");
        Assert.Contains("no network", failed.segmentation["reason"]);
        Assert.Contains("no network", CountlyManager.Instance.events.First(e => e.key == "Error_Lua").segmentation["reason"]);
        Assert.Equal("Error_Lua_Main", Countly().Last());
        // AppLaunch, run before the first tick, hands SLua's log to Unity's at its level
        Assert.Contains("Log:boot\t1", logs);
        Assert.Contains(logs, m => m.StartsWith("Error:") && m.Contains("no network"));
    }

    [Fact]
    public void BootWaitsForTheObbDownloadFromTheTestUrl()
    {
        ResetBootStatics();
        Plugins(true, Lua("resupdater", "main.lua", "function main() _G.booted = 'after download' end"));
        using (var server = new HttpTestServer())
        {
            // GETs are held by resetting answering, so the boot sits in the download step until
            // the test lets the server reply.
            server["main.obb"] = new byte[] { 1, 2, 3 };
            GooglePlayObbDownloadManager.testDownloadURL = server.url + "main.obb";
            server.answering.Reset();
            var s = Boot("release", "resupdater", null, obbExists: false);
            Run(0.1f);
            // While held, the download has not completed.
            Assert.DoesNotContain("Boot_CompleteObbDownload", Countly());
            server.answering.Set();
            // Read before the run; current may still be null here, which counts as zero.
            int dummy = UnityObbDownloader.current == null ? 0 : UnityObbDownloader.current.dummyActivityShown;
            RunBoot(s);
            Assert.Equal("after download", LuaManager.L["booted"]);
            // The served bytes end up at the main OBB path and the state text reads COMPLETED.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(MainObb));
            Assert.Equal("COMPLETED", Field(s.boot.obbDownloader, "_stateText"));
            Assert.False(s.boot.obbDownloader.downloading);
            Assert.Equal(dummy + 1, UnityObbDownloader.current.dummyActivityShown);
            // Assert.Single with a value counts matching items, so the step is recorded exactly
            // once.
            Assert.Single(Countly(), "Boot_CompleteObbDownload");
        }
    }
}
