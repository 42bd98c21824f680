/*
 * Boots the app. Awake sets up analytics, starts the expansion (OBB) file check and plays the
 * launch music. When the OBB downloader reports COMPLETED, the StartLoadLua coroutine runs once.
 * That coroutine configures log collection and sets up the Lua manager. When the stored app
 * version matches the build, it reads cached download descriptions from AssetBundles.json. It then
 * asks whether a download is needed, loads the Lua bundles while driving the progress bar, and
 * finally launches bootPlugin. Each stage is reported through RecordEventWithNew to Countly and
 * Firebase. AppLaunch runs by itself at startup and routes Lua log output into Unity logging.
 */
using SLua;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;
using Firebase.Analytics;
using Facebook.Unity;
using FenviRen;

public class GameBoot : MonoBehaviour
{
    private string dataPath
    {
        // In the editor, data lives in a Cache folder beside Assets; on devices it uses the
        // persistent data path, where AssetBundles.json is looked up.
        get { return Application.isEditor ? Application.dataPath + "/../Cache" : Application.persistentDataPath; }
    }

    /// <summary>
    /// Name of the Lua plugin that StartLoadLua launches as its last step.
    /// </summary>
    public string bootPlugin = "resupdater";

    public LogCollector logCollector;

    [Serializable]
    public class LogCollectorSetting
    {
        public string gameMode;
        public string host;
        public bool enable;
    }

    /// <summary>
    /// Matched against GameBuildSetting.mode in InitLogCollector; the first entry with that mode is
    /// used.
    /// </summary>
    [SerializeField] private List<LogCollectorSetting> _logSetting = new List<LogCollectorSetting>();

    [Serializable]
    public class CountlySetting
    {
        public RuntimePlatform platform;
        public string appKey;
        public bool enable = true;
    }

    /// <summary>
    /// Searched by runtime platform in InitializeCountly; the first match supplies the app key.
    /// </summary>
    [SerializeField] private List<CountlySetting> _countlySetting = new List<CountlySetting>();

    /// <summary>
    /// 进度条
    /// </summary>
    public Scrollbar progressBar;

    public Text des;

    public Text progressText;

    public ObbDownloadManager obbDownloader;

    public Reporter reporter;
    public AudioSource launchMusic;

    /// <summary>
    /// Copied from the OBB downloader right after Begin; when it is true, StartLoadLua waits half a
    /// second before continuing.
    /// </summary>
    private bool _downloading;
    /// <summary>
    /// Guards StartLoadLua so a repeated COMPLETED report cannot start it a second time.
    /// </summary>
    private bool _startLoadLua;


    /// <summary>
    /// 初始化统计SDK
    /// </summary>
    private void InitializeCountly()
    {
        try
        {
            var mgr = CountlyManager.Instance;
            if (mgr == null)
            {
                Debug.LogError("CountlyManager is null!");
                return;
            }

            var currentPlatform = Application.platform;


            // Only the first setting for the current platform is used. With no match, the manager
            // is disabled, and from then on RecordEvent skips Countly.
            foreach (var countlySetting in _countlySetting)
            {
                if (countlySetting.platform == currentPlatform)
                {
                    mgr.appKey = countlySetting.appKey;
                    Debug.Log("Initialize Countly Success!");
                    return;
                }
            }

            Debug.LogError("Initialize Countly Failed! Platform = " + currentPlatform);
            mgr.enabled = false;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void InitAdjust()
    {
        // Exceptions from the SDK setup are logged and do not stop Awake.
        try
        {
            com.adjust.sdk.AdjustConfig adjustConfig = AdjustHelper.CreateConfig("YOUR_ADJUST_APP_TOKEN", false, false);
            adjustConfig = AdjustHelper.SetAppSecret(adjustConfig, 0L, 0L, 0L, 0L, 0L);
            AdjustHelper.Start(adjustConfig);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static bool isNewUser
    {
        get { return StorageManager.IsNewUser(); }
    }


    private void TrackDeviceInfo()
    {
        try
        {
            var eventName = "Boot_CSharp";

            var dict = new Dictionary<string, string>
            {
                {"memory", SystemInfo.systemMemorySize + "MB"},
                { "graphicMemorySize", SystemInfo.graphicsMemorySize + "MB" }
            };


            RecordEventWithNew(eventName, dict);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Sends the event, and for a new user sends it again with a New_ prefix; for example,
    /// Boot_Setup_Lua also produces New_Boot_Setup_Lua.
    /// </summary>
    private static void RecordEventWithNew(string eventName, Dictionary<string, string> dict = null)
    {
        RecordEvent(eventName, dict);
        if (isNewUser)
        {
            RecordEvent("New_" + eventName, dict);
        }
    }

    /// <summary>
    /// 记录事件
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="dict"></param>
    private static void RecordEvent(string eventName, Dictionary<string, string> dict = null)
    {
        // Countly gets the event with a count of 1 and the extra fields. This is skipped when the
        // manager is missing or was disabled in InitializeCountly.
        if (CountlyManager.Instance != null && CountlyManager.Instance.enabled)
        {
            CountlyManager.Emit(eventName, 1, dict);
        }

        try
        {
            // Firebase receives only the event name, not dict. A failure is logged so the boot
            // sequence continues.
            Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// 延迟显示loading页面
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowLoadingDelay()
    {
        // The scene is captured before the 3 second wait, so the page switch targets the scene
        // that was current at Awake; if there was none, nothing happens.
        var scene = UISceneManager.current;
        yield return new WaitForSeconds(3f);
        if (scene != null)
            scene.ToPage("loading_login_page");
    }

    private void Awake()
    {
        InitializeCountly();

        InitAdjust();

        TrackDeviceInfo();

        StartCoroutine(ShowLoadingDelay());

        // Kept off until InitLogCollector decides from the build mode whether it runs.
        logCollector.enabled = false;

        RecordEventWithNew("Boot_StartObbDownload", null);
        // Subscribing before Begin matters. When the OBB already exists, Begin reports COMPLETED
        // at once and StartLoadLua starts inside this call. It runs up to its first yield before
        // _downloading is assigned below, so it sees false and skips the half-second wait.
        obbDownloader.onStateUpdate += OnObbStateUpdate;
        obbDownloader.Begin();
        _downloading = obbDownloader.downloading;
        StartCoroutine(PlayLaunchMusic());
    }

    private IEnumerator PlayLaunchMusic()
    {
        if (launchMusic != null)
        {
            // Kept alive across scene loads. It starts after 1 second and is destroyed 4 seconds
            // after this point, so about 3 seconds are heard.
            DontDestroyOnLoad(launchMusic.gameObject);
            launchMusic.PlayDelayed(1f);
            yield return new WaitForSeconds(4f);
            Destroy(launchMusic.gameObject);
        }
    }

    private void OnObbStateUpdate(GooglePlayObbDownloadManager.STATE state)
    {
        // Other states are ignored; only completion moves boot on to Lua loading.
        if (state == GooglePlayObbDownloadManager.STATE.COMPLETED)
        {
            if (!_startLoadLua)
            {
                _startLoadLua = true;
                RecordEventWithNew("Boot_CompleteObbDownload");
                StartCoroutine(StartLoadLua());
            }
        }
    }

    private void InitLogCollector()
    {
        try
        {
            logCollector.gameMode = GameBuildSetting.mode;
            logCollector.gameVersion = LogCollector.Util.ParseGameVersionToLong(GameBuildSetting.appVersion);

            // With no setting for the current mode, collection is turned off.
            var setting = _logSetting.Find(obj => obj.gameMode == GameBuildSetting.mode);
            if (setting != null)
            {
                logCollector.postUrl = setting.host;
                logCollector.enabled = setting.enable;
            }
            else
            {
                logCollector.enabled = false;
            }

            // The in-game reporter is shown only in non-release builds.
            reporter.gameObject.active = (GameBuildSetting.mode != "release");
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void UpdateProgress(float progress)
    {
        progressBar.size = progress;
        // The percentage is truncated, not rounded, so 0.999 shows 99%.
        progressText.text = ((int) (progress * 100)) + "%";
    }

    IEnumerator StartLoadLua()
    {
        // Only true when the OBB had to be downloaded after Awake.
        if (_downloading)
        {
            yield return new WaitForSeconds(0.5f);
        }

        InitLogCollector();
        
        Debug.LogFormat("Support Instancing:{0},ShaderLevel:{1},GPU Name:{2}", SystemInfo.supportsInstancing ,SystemInfo.graphicsShaderLevel , SystemInfo.graphicsDeviceName);

        Debug.Log("[LuaBoot " + Time.realtimeSinceStartup + "]" + " Start LuaManager Setup");
        UIAssemblyCache.loadMode = UIAssemblyCache.LoadMode.PreCache;

        var releaseMode = GameBuildSetting.mode == "release";

        if (!releaseMode)
        {
            des.text = "初始化Lua环境...";
        }

        RecordEventWithNew("Boot_Setup_Lua");
        yield return LuaManager.Setup(progress => { UpdateProgress(progress); });

        RecordEventWithNew("Boot_Decode_AssetBundles_JSON");

        Debug.Log("[LuaBoot " + Time.realtimeSinceStartup + "]" + " Compelte LuaManager Setup");

        // When the stored version differs from the build version, the cached file is deleted and
        // the new version is stored. This keeps a file left by a different app version from being
        // read.
        var appVersion = PlayerPrefs.GetString("st_app_version", string.Empty);
        var luaJson = dataPath + "/AssetBundles.json";

        var manifestUrls = new List<string>();
        var resUrls = new Dictionary<string, List<string>>();
        var manifestVersion = -1;

        if (appVersion == GameBuildSetting.appVersion)
        {
            if (File.Exists(luaJson))
            {
                try
                {
                    var content = File.ReadAllText(luaJson);
                    var root = JsonMapper.ToObject<JsonData>(content);
                    // Only the manifest named LuaPlugins is read: its Urls, its Version and each
                    // resource's name with its Urls fill manifestUrls, manifestVersion and
                    // resUrls, then the search stops.
                    JsonData manifests = root["Manifests"];
                    manifests.SetJsonType(JsonType.Array);

                    bool findLuaPlugins = false;

                    for (int i = 0; i < manifests.Count; i++)
                    {
                        JsonData manifest = manifests[i];
                        if ((string) manifest["Name"] == "LuaPlugins")
                        {
                            var urls = manifest["Urls"];
                            // Urls are taken only when they form an array; anything else leaves
                            // the list empty.
                            if (urls.IsArray)
                            {
                                for (int j1 = 0; j1 < urls.Count; j1++)
                                {
                                    manifestUrls.Add((string) urls[j1]);
                                }
                            }

                            manifestVersion = (int) manifest["Version"];

                            var res = manifest["Resources"];

                            for (int j1 = 0; j1 < res.Count; j1++)
                            {
                                JsonData r = res[j1];
                                string resName = r["Name"].ToString();
                                JsonData resourceUrls = r["Urls"];

                                // A duplicate resource name throws here, and the built-in bundles
                                // are used.
                                resUrls.Add(resName, new List<string>());

                                if (resourceUrls.IsArray)
                                {
                                    for (int j2 = 0; j2 < resourceUrls.Count; j2++)
                                    {
                                        resUrls[resName].Add(resourceUrls[j2].ToString());
                                    }
                                }
                            }

                            Debug.Log("Read LuaPlugins from SDCard");

                            findLuaPlugins = true;

                            break;
                        }
                    }

                    if (!findLuaPlugins)
                    {
                        Debug.Log("Do not find luaPlugins in AssetBundle.json. Use Internal LuaPlugins instead");
                    }
                }
                catch (Exception e)
                {
                    // Any failure resets all three results, so the later calls see the same empty
                    // values as when no file exists rather than a half-read manifest.
                    Debug.LogException(e);
                    manifestUrls.Clear();
                    resUrls.Clear();
                    manifestVersion = -1;
                }
            }
            else
            {
                Debug.LogWarning("AssetBundle.json do not exist in SDCard");
            }
        }
        else
        {
            // 删除sdcard里的lua描述
            try
            {
                if (File.Exists(luaJson))
                    File.Delete(luaJson);

                PlayerPrefs.SetString("st_app_version", GameBuildSetting.appVersion);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        if (!releaseMode)
        {
            des.text = "加载Lua资源包...";
        }

        var needDownload = false;

        RecordEventWithNew("Boot_CheckIfLuaNeedDownload");

        // needDownload stays false unless the callback reports otherwise.
        yield return LuaManager.CheckIfNeedDownload(manifestUrls.ToArray(), manifestVersion, resUrls, pNeedDownload =>
        {
            needDownload = pNeedDownload;
        });

        RecordEventWithNew("Boot_Load_LuaAssets_Begin");
        AssetBundleGroup.Request req = null;
        // When a download is needed, the cached URLs are not passed: empty lists and version -1 go
        // in, the same values as when no cache was read.
        if (needDownload)
        {
            req = LuaManager.LoadBundles(new string[] {}, -1, new Dictionary<string, List<string>>(), null);
        }
        else
        {
            req = LuaManager.LoadBundles(manifestUrls.ToArray(), manifestVersion, resUrls, null);
        }

        // Polls the request once per frame and feeds its progress to the bar until it is done.
        while (!req.isDone)
        {
            UpdateProgress(req.progress);
            yield return null;
        }

        RecordEventWithNew("Boot_Load_LuaAssets_End");
        if (!releaseMode)
        {
            des.text = "启动游戏...";
        }

        RecordEventWithNew("Boot_Run_Lua_Begin");
        LuaManager.LoadPluginEnv();
        RecordEventWithNew("Boot_Run_Lua_Main");
        Debug.Log("[LuaBoot " + Time.realtimeSinceStartup + "]Launch Main");

        try
        {
            // A launch failure is recorded as Error_Lua_Main with the exception message instead of
            // escaping the coroutine.
            LuaManager.LaunchPlugin(bootPlugin);
        }
        catch (Exception e)
        {
            var reason = e.Message;
            var eventName = "Error_Lua_Main";

            RecordEvent(eventName, new Dictionary<string, string> {{"reason", reason}});
        }
    }

    /// <summary>
    /// Runs at startup without any GameBoot instance. Trace, Warn and Error map to Unity's log,
    /// warning and error calls, and Error is also recorded as an Error_Lua event. Any other level
    /// produces nothing.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void AppLaunch()
    {
        SLua.Logger.LogAction = (type, msg) =>
        {
            switch (type)
            {
                case SLua.Logger.Level.Trace:
                    Debug.Log(msg);
                    break;
                case SLua.Logger.Level.Warn:
                    Debug.LogWarning(msg);
                    break;
                case SLua.Logger.Level.Error:
                    Debug.LogError(msg);
                    var eventName = "Error_Lua";
                    RecordEvent(eventName, new Dictionary<string, string> {{"reason", msg}});
                    break;
            }
        };
    }

    void OnApplicationPause(bool paused)
    {
        Debug.Log("OnApplicationPause " + paused);
    }

    [ContextMenu("Test")]
    public void ClearPrefs()
    {
    }
}
