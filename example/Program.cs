using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.Unity3d.Plugin.Downloader;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The program's start. It does Unity's part for the boot scene and no more: a device with the app
/// installed (build setting, StreamingAssets with the shipped LuaPlugins, the expansion file), the
/// boot scene's objects with their serialized fields, then the player loop ticking until the boot
/// plugin "resupdater" has run. What GameBoot does from there is the project's own code.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// Returns 1 when the boot plugin has not run within 30 s of game time; otherwise it prints the
    /// report and returns 0.
    /// </summary>
    public static int Main(string[] args)
    {
        // Whatever is at root is deleted with its contents, including a folder passed as args[0],
        // so every run starts from an empty device.
        string root = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "world");
        if (Directory.Exists(root))
            Directory.Delete(root, true);
        Directory.CreateDirectory(root);
        Application.root = root;
        Application.platform = RuntimePlatform.Android;

        InstallApp();
        var scene = LoadBootScene();

        // The player loop: [RuntimeInitializeOnLoadMethod] (GameBoot.AppLaunch) runs before the first frame.
        var percents = new List<string> { scene.progressText.text };
        // Game time caps the wait: at FrameTime per tick, 30 s is 900 ticks. A percent text is
        // kept only when it differs from the last one kept, so repeats in a row appear once.
        while (!PluginRan() && Time.time < 30f)
        {
            PlayerLoop.Tick(FrameTime);
            if (scene.progressText.text != percents.Last())
                percents.Add(scene.progressText.text);
        }
        if (!PluginRan())
        {
            Console.WriteLine("The boot plugin did not run within 30 s.");
            return 1;
        }
        float pluginTime = Time.time;
        // Time.time keeps counting from the start, so if the plugin ran after 10 s this wait does
        // not tick at all.
        while (UISceneManager.current.currentPageID != "loading_login_page" && Time.time < 10f)
            PlayerLoop.Tick(FrameTime);

        Console.WriteLine();
        Console.WriteLine("---- What happened ----");
        Console.WriteLine("Boot plugin ran at {0:0.00} s: {1}", pluginTime, LuaManager.FindLuaVar("resupdater", "report"));
        Console.WriteLine("Progress text over the frames: {0}; last step: {1}", string.Join(" > ", percents.Where(p => p != "")), scene.des.text);
        Console.WriteLine("Countly app key: {0}", CountlyManager.Instance.appKey);
        Console.WriteLine("Countly events: {0}", string.Join(", ", CountlyManager.Instance.events.Select(e => e.key)));
        Console.WriteLine("Firebase events: {0}", Firebase.Analytics.FirebaseAnalytics.loggedEvents.Count);
        Console.WriteLine("Adjust started with token: {0}", com.adjust.sdk.Adjust.startedConfig.appToken);
        Console.WriteLine("Lua bundles loaded: {0}", string.Join(", ", LuaManager.bundleManager.loadedBundleNames));
        Console.WriteLine("UI page at {0:0.00} s: {1}", Time.time, UISceneManager.current.currentPageID);
        Console.WriteLine("Reporter shown: {0}, log collector on: {1}", scene.reporter.gameObject.activeSelf, scene.logCollector.enabled);
        return 0;
    }

    /// <summary>
    /// True only once the Countly event is logged and the plugin's main has set its global report.
    /// </summary>
    static bool PluginRan()
    {
        return CountlyManager.Instance.events.Any(e => e.key == "Boot_Run_Lua_Main") && LuaManager.FindLuaVar("resupdater", "report") != null;
    }

    /// <summary>What the installed app brings: its build setting, StreamingAssets and the expansion file; the OBB downloader plugin's Java classes.</summary>
    static void InstallApp()
    {
        Directory.CreateDirectory(Resources.folder);
        // _appVersion equals Versions.shipped in the plugin below.
        File.WriteAllText(Path.Combine(Resources.folder, "buildSetting.asset"), "{\"_mode\":\"dev\",\"_appVersion\":\"1.0.0.1\"}");
        Directory.CreateDirectory(Application.persistentDataPath);

        // The resupdater plugin: its main uses a second file of the plugin.
        var plugin = new AssetBundleBuilder("resupdater")
            .Add("Assets/LuaPlugins/resupdater/main.lua",
                "UseFile('Versions')\n" +
                "function main()\n" +
                "    print('[resupdater] checking resources, shipped version ' .. Versions.shipped)\n" +
                "    report = 'nothing to update, shipped version ' .. Versions.shipped\n" +
                "end\n")
            .Add("Assets/LuaPlugins/resupdater/Versions.lua", "Versions = { shipped = '1.0.0.1' }\n");
        string streamingAssets = Application.streamingAssetsPath;
        // Saved before the manifest, because the manifest entry needs this bundle's hash.
        var hash = plugin.Save(Path.Combine(streamingAssets, "resupdater"));
        new AssetBundleBuilder(LuaManager.LuaPluginsManifest).AddManifestEntry("resupdater", hash)
            .Save(Path.Combine(streamingAssets, LuaManager.LuaPluginsManifest));

        UnityObbDownloader.Register();
        // For example, identifier a.b with versionCode 3 gives
        // <externalStorage>/Android/obb/a.b/main.3.a.b.obb.
        string obb = string.Format("{0}/Android/obb/{1}/main.{2}.{1}.obb", AndroidDevice.externalStorage, Application.identifier, AndroidDevice.versionCode);
        File.WriteAllBytes(obb, new byte[] { 0x50, 0x4b, 0x05, 0x06 });
    }

    class BootScene
    {
        public Text des, progressText;
        public LogCollector logCollector;
        public Reporter reporter;
    }

    /// <summary>
    /// The boot scene as Unity loads it: objects made inactive, serialized fields set (private ones
    /// too), then everything activated so Awake runs.
    /// </summary>
    static BootScene LoadBootScene()
    {
        // Every object goes into loaded in creation order. The activation below sorts on whether
        // an object is GameBoot's, with false first, and OrderBy keeps the order of equal keys, so
        // GameBoot wakes last and the others wake in creation order.
        var loaded = new List<GameObject>();
        GameObject Make(string name)
        {
            var go = new GameObject(name);
            // Inactive until the end of LoadBootScene, so no component wakes before its fields are
            // set.
            go.SetActive(false);
            loaded.Add(go);
            return go;
        }

        var canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<UIScene>();
        ui.defaultUIPage = "boot_page";
        foreach (var page in new[] { "boot_page", "loading_login_page" })
            Make(page).AddComponent<UIPage>().transform.SetParent(canvas.transform, false);

        Text NewText(string name)
        {
            var text = Make(name).AddComponent<Text>();
            text.transform.SetParent(canvas.transform, false);
            return text;
        }

        Scrollbar NewBar(string name)
        {
            var bar = Make(name).AddComponent<Scrollbar>();
            bar.transform.SetParent(canvas.transform, false);
            return bar;
        }

        var obb = Make("ObbDownloadManager").AddComponent<ObbDownloadManager>();
        obb.publicKey = new TextAsset("BASE64-PUBLIC-KEY");
        SetField(obb, "_stateText", NewText("ObbState"));
        SetField(obb, "_progressText", NewText("ObbSpeed"));
        SetField(obb, "_progress", NewBar("ObbProgress"));

        var scene = new BootScene();
        var boot = Make("GameBoot").AddComponent<GameBoot>();
        boot.bootPlugin = "resupdater";
        boot.progressBar = NewBar("Progress");
        boot.des = scene.des = NewText("Description");
        boot.progressText = scene.progressText = NewText("Percent");
        boot.obbDownloader = obb;
        boot.logCollector = scene.logCollector = Make("LogCollector").AddComponent<LogCollector>();
        boot.reporter = scene.reporter = Make("Reporter").AddComponent<Reporter>();
        var music = Make("LaunchMusic").AddComponent<AudioSource>();
        // 44100 × 10 samples at 44100 Hz make a 10 s stereo clip.
        music.clip = AudioClip.Create("launch", 44100 * 10, 2, 44100, false);
        boot.launchMusic = music;
        SetField(boot, "_logSetting", new List<GameBoot.LogCollectorSetting>
        {
            new GameBoot.LogCollectorSetting { gameMode = "release", host = "http://127.0.0.1:8080/logs", enable = true },
            new GameBoot.LogCollectorSetting { gameMode = "dev", host = "http://127.0.0.1:8080/logs", enable = false },
        });
        SetField(boot, "_countlySetting", new List<GameBoot.CountlySetting>
        {
            new GameBoot.CountlySetting { platform = RuntimePlatform.Android, appKey = "ANDROID_COUNTLY_APP_KEY" },
            new GameBoot.CountlySetting { platform = RuntimePlatform.IPhonePlayer, appKey = "IOS_COUNTLY_APP_KEY" },
        });

        // GameBoot wakes last: Unity's own components (the launch AudioSource) are ready before any script's Awake.
        foreach (var go in loaded.OrderBy(go => go == boot.gameObject))
            go.SetActive(true);
        return scene;
    }

    static void SetField(object target, string field, object value)
    {
        // A private field is found only when it is declared on the target's own runtime type. A
        // name that matches nothing gives null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
