// Stand-in for the Java side of the Google Play OBB downloader plugin (package
// com.unity3d.plugin.downloader): UnityObbDownloader, the progress object it hands to its listener
// and UnityDownloaderService's key fields, as C# classes registered on the Android bridge. No store
// is reached: a download it starts stays pending, and the host reports its states and progress.
using System.IO;
using UnityEngine;

namespace Com.Unity3d.Plugin.Downloader
{
    public class UnityObbDownloader
    {
        public const string JavaName = "com.unity3d.plugin.downloader.UnityObbDownloader";

        /// <summary>The downloader made last (GooglePlayObbDownloadManager makes one).</summary>
        public static UnityObbDownloader current { get; private set; }

        /// <summary>Puts the plugin's Java classes on the device, as installing the app does.</summary>
        public static void Register()
        {
            AndroidJavaRuntime.Register(JavaName, typeof(UnityObbDownloader));
            AndroidJavaRuntime.Register(UnityDownloaderService.JavaName, typeof(UnityDownloaderService));
        }

        public AndroidJavaProxy listener { get; private set; }
        public bool serviceStarted { get; private set; }
        public bool paused { get; private set; }
        public int dummyActivityShown { get; private set; }

        public UnityObbDownloader()
        {
            current = this;
        }

        void setDownloadListener(AndroidJavaProxy downloadListener)
        {
            listener = downloadListener;
        }

        /// <summary>0 (no download required) when the main OBB of this version is on external storage; else the service starts and 2 (download required).</summary>
        int startDownloadServiceIfRequired(object activity)
        {
            if (File.Exists(MainObbPath()))
                return 0;
            serviceStarted = true;
            return 2;
        }

        void stop(object activity)
        {
            paused = true;
        }

        void resume(object activity)
        {
            paused = false;
        }

        void startDummyAndBack(object activity)
        {
            dummyActivityShown++;
        }

        /// <summary>The host's side: the service reports a new state (the STATE numbers).</summary>
        public void ReportState(int state)
        {
            listener.Invoke("onDownloadStateChanged", new object[] { state });
        }

        /// <summary>The host's side: the service reports progress.</summary>
        public void ReportProgress(float currentSpeed, long overallProgress, long overallTotal, long timeRemaining)
        {
            listener.Invoke("onDownloadProgress", new object[] { new DownloadProgressInfo
            {
                mCurrentSpeed = currentSpeed, mOverallProgress = overallProgress, mOverallTotal = overallTotal, mTimeRemaining = timeRemaining,
            } });
        }

        static string MainObbPath()
        {
            string package = Application.identifier;
            return string.Format("{0}/Android/obb/{1}/main.{2}.{1}.obb", AndroidDevice.externalStorage, package, AndroidDevice.versionCode);
        }
    }

    public class DownloadProgressInfo
    {
        public float mCurrentSpeed;
        public long mOverallProgress;
        public long mOverallTotal;
        public long mTimeRemaining;
    }

    public class UnityDownloaderService
    {
        public const string JavaName = "com.unity3d.plugin.downloader.UnityDownloaderService";

        public static string BASE64_PUBLIC_KEY;
        public static byte[] SALT;
    }
}
