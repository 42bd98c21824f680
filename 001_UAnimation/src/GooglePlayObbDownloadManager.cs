/*
 * Wraps a Java plugin that downloads Google Play expansion (OBB) files and exposes its progress as
 * static C# events. The static constructor creates the Java downloader and registers a proxy
 * listener whose callbacks raise downloadStateChanged and downloadProgressUpdate.
 * startDownloadServiceIfRequired either pushes the licensing key and hands off to the Java
 * service, or, when testDownloadURL is set, fetches the file over HTTP in a coroutine and writes
 * it to the main OBB path. A persistent MonoBehaviour hosts that coroutine and stops or resumes
 * the Java download on application pause.
 */
using UnityEngine;
using System.Collections;

public class GooglePlayObbDownloadManager
{
	/// <summary>
	/// Java handle used by GetExpansionFilePath for the external storage state and directory
	/// queries.
	/// </summary>
	private static AndroidJavaClass	EnvironmentClass = new AndroidJavaClass("android.os.Environment");
    /// <summary>
    /// The value getExternalStorageState returns when storage is usable; any other state makes the
    /// path helpers return null.
    /// </summary>
    private const string Environment_MediaMounted = "mounted";

    /// <summary>
    /// Java downloader created in the static constructor; every download, stop and resume call goes
    /// through it.
    /// </summary>
    private static AndroidJavaObject _downloader = null;
	/// <summary>
	/// Current Android activity, cached on the first read of the activity property.
	/// </summary>
	private static AndroidJavaObject _activity = null;
    /// <summary>
    /// Created once by startDownloadServiceIfRequired and kept alive across scene loads.
    /// </summary>
    private static ObbDownloadBehaviour _behaviour = null;

    /// <summary>
    /// Cached expansion directory; it is reset to null whenever storage is not mounted, so it is
    /// rebuilt on a later call.
    /// </summary>
    private static string m_ExpansionFilePath;
	/// <summary>
	/// Filled together with m_ObbVersion by PopulateOBBProperties; null means not loaded yet.
	/// </summary>
	private static string m_ObbPackage;
	/// <summary>
	/// 0 means not loaded yet, which makes ObbVersion trigger PopulateOBBProperties.
	/// </summary>
	private static int m_ObbVersion;


    /// <summary>
    /// Runs before the first use of any static member, so the listener is registered before any
    /// download can start. The lambdas read the events at call time, so subscribers added later
    /// still receive callbacks.
    /// </summary>
    static GooglePlayObbDownloadManager()
    {
        _downloader = new AndroidJavaObject("com.unity3d.plugin.downloader.UnityObbDownloader");

        _downloader.Call("setDownloadListener", new DownloadListener((GooglePlayObbDownloadManager.STATE state) => 
        {
            if (downloadStateChanged != null)
            {
                downloadStateChanged(state);
            }
        }
        , (GooglePlayObbDownloadManager.ProgressInfo info) =>
        {
            if (downloadProgressUpdate != null)
            {
                downloadProgressUpdate(info);
            }
        }));

    }

    /// <summary>
    /// Implements the Java DownloadListener interface. Java calls are dispatched to the public
    /// methods by name, so onDownloadStateChanged and onDownloadProgress must keep those exact
    /// names and signatures.
    /// </summary>
    public class DownloadListener : AndroidJavaProxy
    {
        private DownloadStateChanged _onDownloadStateChanged;
        private DownloadProgressUpdate _onDownloadProgress;

        public DownloadListener(DownloadStateChanged onDownloadStateChanged, DownloadProgressUpdate onDownloadProgress) : base("com.unity3d.plugin.downloader.UnityObbDownloader$DownloadListener")
        {
            _onDownloadStateChanged = onDownloadStateChanged;
            _onDownloadProgress     = onDownloadProgress; 
        }

        public void onDownloadStateChanged(int newState)
        {
            // The raw Java int is cast directly, so the STATE values must stay numerically equal
            // to the Java constants.
            _onDownloadStateChanged((STATE)newState);
        }

        public void onDownloadProgress(AndroidJavaObject progress)
        {
            // Copies the Java progress object's fields by name into a C# struct, so listeners
            // never hold a Java reference.
            _onDownloadProgress(new ProgressInfo()
            {
                currentSpeed    = progress.Get<float>("mCurrentSpeed"),
                overallProgress = progress.Get<long>("mOverallProgress"),
                overallTotal    = progress.Get<long>("mOverallTotal"),
                timeRemaining   = progress.Get<long>("mTimeRemaining"),
            });
        }
    }

    public class ObbDownloadBehaviour : MonoBehaviour
    {
        /// <summary>
        /// DontDestroyOnLoad keeps this host alive across scene changes, so the coroutine and the
        /// pause hooks keep working.
        /// </summary>
        void Awake()
        {
            GameObject.DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Going to the background stops the Java download and returning resumes it; this calls the
        /// Java downloader in test mode too.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                GooglePlayObbDownloadManager.stop();
            }
            else
            {
                GooglePlayObbDownloadManager.resume();
            }
        }
    }

    /// <summary>
    /// Any non-empty value switches startDownloadServiceIfRequired to the HTTP test path instead of
    /// the Java service.
    /// </summary>
    public static string testDownloadURL { get; set; }


   


    /// <summary>
    /// Looks up UnityPlayer.currentActivity once and caches it; the temporary class handle is
    /// disposed after the lookup.
    /// </summary>
    public static AndroidJavaObject activity
	{
		get
		{
			if (_activity == null)
			{
				using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					_activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
				}
			}
			return _activity;
		}
	}


    /// <summary>
	/// For testing, lets users see our dummy activity without actually downloading a file
	/// </summary>
    public static void startDummyActivity()
    {
		_downloader.Call("startDummyAndBack", activity);
    }



    /// <summary>
    /// Fetch the OBB zip file 
    /// </summary>
    private static IEnumerator _DownloadFromHttp()
    {
        // The request is sent and then polled once per frame; the coroutine runs on the persistent
        // behaviour so that it survives scene loads.
        var req = UnityEngine.Networking.UnityWebRequest.Get(testDownloadURL);

        req.SendWebRequest();

        if (downloadStateChanged != null)
        {
            downloadStateChanged(STATE.DOWNLOADING);
        }

        while (!req.isDone)
        {
            if (downloadProgressUpdate != null)
            {
                // Progress is reported on a fixed scale of 10000: a downloadProgress of 0.25 gives
                // an overallProgress of 2500 out of 10000. Speed and remaining time are not known
                // on this path and stay 0.
                downloadProgressUpdate(new ProgressInfo()
                {
                    overallProgress = (int)(req.downloadProgress * 10000),
                    overallTotal    = 10000,
                    currentSpeed    = 0,
                    timeRemaining   = 0,
                });
            }

            yield return null;
        }

        // An empty error means success. The directory is created first, then the whole response
        // body is written to the main OBB path, and only then is COMPLETED raised.
        if (string.IsNullOrEmpty(req.error))
        {
            System.IO.Directory.CreateDirectory(GetExpansionFilePath());
            System.IO.File.WriteAllBytes(GetMainOBBPath(), req.downloadHandler.data);

            if (downloadStateChanged != null)
            {
                downloadStateChanged(STATE.COMPLETED);
            }
        }
        else
        {
            if (downloadStateChanged != null)
            {
                downloadStateChanged(STATE.FAILED);
            }
        }
    }

    /// <summary>
    /// Public interface to start downloading the expansion file
    /// </summary>
    public static StartResult startDownloadServiceIfRequired()
    {
        // Created lazily so that a persistent host exists before either path needs it.
        if (_behaviour == null)
        {
            _behaviour = new GameObject("ObbDownloadBehaviour").AddComponent<ObbDownloadBehaviour>();
        }

        if (!string.IsNullOrEmpty(testDownloadURL))
        {
            Debug.Log("ObbDownload TestMode, test url = " + testDownloadURL);

            // In test mode, an existing main OBB file skips the download entirely.
            if (IsMainObbExist())
            {
                return StartResult.NO_DOWNLOAD_REQUIRED;
            }
            else
            {
                _behaviour.StartCoroutine(_DownloadFromHttp());
                return StartResult.DOWNLOAD_REQUIRED;
            }
        }

        // The key is pushed into the Java service class's static fields before the service is
        // started, since the service reads it from there.
        ApplyPublicKey();

        // The Java int result is cast to StartResult, whose values 0 to 2 must match the plugin's
        // return codes.
        return (StartResult)_downloader.Call<int>("startDownloadServiceIfRequired", activity);
    }
    public static void resume()
    {
        _downloader.Call("resume", activity);
    }

    public static void stop()
    {
        _downloader.Call("stop", activity);
    }

    public enum StartResult
    {
        NO_DOWNLOAD_REQUIRED = 0,

        /** Sent when the app needs to perform an LVL check */
        LVL_CHECK_REQUIRED = 1,

        /** Sent when the app doesn't have the required OBBs and needs to download them */
        DOWNLOAD_REQUIRED = 2
    }


    public enum STATE
    {
        /** Indicates that the service is idle. */
        IDLE = 1,

        /** Before contacting the server */
        FETCHING_URL = 2,

        /** Indicates that the service is in the process of setting up the connection to the download server. */
        CONNECTING = 3,

        /** Indicates that the service has begun transferring data */
        DOWNLOADING = 4,

        /** Main state for successful completion */
        COMPLETED = 5,

        PAUSED_NETWORK_UNAVAILABLE = 6,

        /** The download has been interrupted. */
        PAUSED_BY_REQUEST = 7,

        /** The download has been interrupted due to the state of Wi-Fi */
        PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION = 8,

        /** The download has been interrupted because the state of Wi-Fi */
        PAUSED_NEED_CELLULAR_PERMISSION = 9,

        /** The download has been interrupted because the state of Wi-Fi */
        PAUSED_WIFI_DISABLED = 10,

        /** The download has been interrupted because the state of Wi-Fi */
        PAUSED_NEED_WIFI = 11,

        /** The download has been interrupted because we are on a roaming network */
        PAUSED_ROAMING = 12,

        PAUSED_NETWORK_SETUP_FAILURE = 13,

        /** The download has been interrupted because the media is not available. */
        PAUSED_SDCARD_UNAVAILABLE = 14,


        FAILED_UNLICENSED = 15,

        FAILED_FETCHING_URL = 16,

        /** Indicates that the sdcard is full. */
        FAILED_SDCARD_FULL = 17,

        FAILED_CANCELED = 18,

        /** Indicates some other error occured */
        FAILED = 19,
    };

    public struct ProgressInfo
    {
        public float currentSpeed;
        public long overallProgress;
        public long overallTotal;
        public long timeRemaining;
    }

    public delegate void DownloadStateChanged(GooglePlayObbDownloadManager.STATE state);
    public delegate void DownloadProgressUpdate(GooglePlayObbDownloadManager.ProgressInfo info);


    public static event DownloadStateChanged    downloadStateChanged;
    public static event DownloadProgressUpdate  downloadProgressUpdate;



    public static string PublicKey { get; set; }

    /// <summary>
    /// Logs an error when no key is set but still continues, passing the value on to the Java
    /// service's static fields.
    /// </summary>
    private static void ApplyPublicKey()
    {
        if (string.IsNullOrEmpty(PublicKey))
        {
            Debug.LogError("GooglePlayObbDownloader: The public key is not set - did you forget to set it in the script?\n");
        }

        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.plugin.downloader.UnityDownloaderService"))
        {
            cls.SetStatic<string>("BASE64_PUBLIC_KEY", PublicKey);
            cls.SetStatic<byte[]>("SALT", new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
        }
    }

    /// <summary>
    /// Returns null if external storage is not mounted; otherwise it builds and caches &lt;external
    /// storage&gt;/Android/obb/&lt;package name&gt;.
    /// </summary>
    public static string GetExpansionFilePath()
    {
		if (EnvironmentClass.CallStatic<string>("getExternalStorageState") != Environment_MediaMounted)
        {
            m_ExpansionFilePath = null;
            return m_ExpansionFilePath;
        }

        if (string.IsNullOrEmpty(m_ExpansionFilePath))
        {
			using (AndroidJavaObject externalStorageDirectory = EnvironmentClass.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                string externalStorageText = externalStorageDirectory.Call<string>("getPath");

                m_ExpansionFilePath = string.Format("{0}/{1}/{2}",
                                                    externalStorageText, "Android/obb",
                                                    ObbPackage);
            }
        }

        return m_ExpansionFilePath;
    }
    
    /// <summary>
    /// Also false when storage is unmounted, because the path is then null and File.Exists returns
    /// false for null.
    /// </summary>
    public static bool IsMainObbExist()
    {
        return System.IO.File.Exists(GetMainOBBPath());
    }

	public static string GetMainOBBPath()
	{
		return GetOBBPackagePath(GetExpansionFilePath(), "main");
	}

	public static string GetPatchOBBPath()
	{
		return GetOBBPackagePath(GetExpansionFilePath(), "patch");
	}
    
	/// <summary>
	/// Produces &lt;dir&gt;/&lt;prefix&gt;.&lt;versionCode&gt;.&lt;package&gt;.obb; for example,
	/// prefix main, version 3 and package p give &lt;dir&gt;/main.3.p.obb. A null or empty
	/// directory yields null.
	/// </summary>
	private static string GetOBBPackagePath(string expansionFilePath, string prefix)
	{
		if (string.IsNullOrEmpty(expansionFilePath))
		{
			return null;
		}

		return string.Format("{0}/{1}.{2}.{3}.obb", expansionFilePath, prefix, ObbVersion, ObbPackage);
	}

    private static string ObbPackage
    {
        get
        {
            if (m_ObbPackage == null)
            {
                PopulateOBBProperties();
            }
            return m_ObbPackage;
        }
    }
    
    private static int ObbVersion
    {
        get
        {
            // A version code of 0 is treated as not loaded, so an app with that value would repeat
            // the lookup on every read.
            if (m_ObbVersion == 0)
            {
                PopulateOBBProperties();
            }
            return m_ObbVersion;
        }
    }
    
    /// <summary>
    /// Reads the package name from the current activity and the versionCode from
    /// PackageManager.getPackageInfo with flags 0, setting both cached fields in one pass.
    /// </summary>
    private static void PopulateOBBProperties()
    {
        using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            var currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity");
            m_ObbPackage = currentActivity.Call<string>("getPackageName");

            var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", m_ObbPackage, 0);
            m_ObbVersion = packageInfo.Get<int>("versionCode");
        }
    }

}
