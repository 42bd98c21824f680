// Stand-in for the Java side of an Android device as the scripts reach it through the bridge:
// the external storage folder (under Application.root) with the installed app's folder
// Android/obb/<package>, the current activity, its package name and package info. Settings here are
// the stand-in's side.
using System.IO;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        /// <summary>The folder the device reports as external storage; Android gives the installed app its folder Android/obb/&lt;package&gt; there.</summary>
        public static string externalStorage
        {
            get
            {
                string storage = Path.Combine(Application.root, "ExternalStorage");
                Directory.CreateDirectory(Path.Combine(storage, "Android", "obb", Application.identifier));
                return storage;
            }
        }
        /// <summary>Environment.getExternalStorageState(): "mounted" unless set otherwise.</summary>
        public static string externalStorageState = "mounted";
        /// <summary>The versionCode the package manager reports for this app.</summary>
        public static int versionCode = 1;
        /// <summary>
        /// Activity.startIntentSenderForResult(sender, requestCode, fillInIntent): the Java side that
        /// made the sender answers it, as the screen it starts would.
        /// </summary>
        public static event System.Action<object, int, object> onStartIntentSenderForResult;

        internal static void RegisterBuiltIns()
        {
            AndroidJavaRuntime.Register("android.os.Environment", typeof(JavaEnvironment));
            AndroidJavaRuntime.Register("java.io.File", typeof(JavaFile));
            AndroidJavaRuntime.Register("com.unity3d.player.UnityPlayer", typeof(JavaUnityPlayer));
            AndroidJavaRuntime.Register("android.app.Activity", typeof(JavaActivity));
        }

        class JavaEnvironment
        {
            static string getExternalStorageState() { return externalStorageState; }
            static JavaFile getExternalStorageDirectory() { return new JavaFile(externalStorage); }
        }

        class JavaFile
        {
            readonly string _path;
            public JavaFile(string path) { _path = path; }
            string getPath() { return _path; }
        }

        class JavaUnityPlayer
        {
            static readonly JavaActivity currentActivity = new JavaActivity();
        }

        internal class JavaActivity
        {
            static readonly int RESULT_OK = -1;
            static readonly int RESULT_CANCELED = 0;
            void startIntentSenderForResult(object intent, int requestCode, object fillInIntent, int flagsMask, int flagsValues, int extraFlags) { onStartIntentSenderForResult?.Invoke(intent, requestCode, fillInIntent); }
            string getPackageName() { return Application.identifier; }
            JavaPackageManager getPackageManager() { return new JavaPackageManager(); }
        }

        class JavaPackageManager
        {
            JavaPackageInfo getPackageInfo(string packageName, int flags) { return new JavaPackageInfo { packageName = packageName, versionCode = versionCode }; }
        }

        class JavaPackageInfo
        {
            public string packageName;
            public int versionCode;
        }
    }
}
