// Stand-in for UnityEngine's Debug, Application, PlayerPrefs, Resources, ScriptableObject and
// TextAsset. Application's folders sit under one settable root (Application.root); PlayerPrefs
// persist to a file there; Resources.Load reads <root>/Resources (see README for the formats).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        static void Write(LogType type, string message, string stack = "")
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            Application.Raise(message, stack, type);
        }

        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null", Environment.StackTrace); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogErrorFormat(format, args); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? ""); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message?.ToString() ?? "Null"); }
        public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void Raise(string message, string stack, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(message, stack, type);
            logMessageReceived?.Invoke(message, stack, type);
        }

        static string _root = Path.Combine(Path.GetTempPath(), "unity-standin");

        /// <summary>The stand-in's root folder: dataPath, persistentDataPath, StreamingAssets, Resources and PlayerPrefs sit under it.</summary>
        public static string root
        {
            get => _root;
            set { _root = value; PlayerPrefs.Reload(); }
        }

        public static string dataPath => Path.Combine(_root, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath => Path.Combine(_root, "Persistent");
        public static string temporaryCachePath => Path.Combine(_root, "Cache");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static string unityVersion => "2019.4.0f1";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isFocused { get; set; } = true;

        /// <summary>True after Quit was called (the stand-in does not end the process).</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }

        /// <summary>The last URL passed to OpenURL.</summary>
        public static string lastOpenedURL { get; private set; }
        public static void OpenURL(string url) { lastOpenedURL = url; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath => Path.Combine(Application.root, "PlayerPrefs.txt");

        internal static void Reload() { _values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) _values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return _values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.root);
            File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }

        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && int.TryParse(v, out var r) ? r : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type) { return CreateInstance(type, null); }
        /// <summary>A loaded asset: its fields are read from <paramref name="json"/> before Awake and OnEnable, as Unity loads one.</summary>
        internal static ScriptableObject CreateInstance(Type type, string json)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            FillSerialized(so);
            if (json != null) JsonUtility.FromJsonOverwrite(json, so);
            Messages.SendPlain(so, "Awake");
            Messages.SendPlain(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public partial class TextAsset : Object
    {
        byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
        /// <summary>A TextAsset over raw bytes, as a .bytes file gives (the stand-in's constructor).</summary>
        public TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => _bytes;
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Resources.Load reads <c>&lt;root&gt;/Resources/&lt;path&gt;</c>: <c>.txt/.json/.bytes/.xml/.lua</c> files as
    /// TextAsset, <c>.asset</c> files as a ScriptableObject of the asked type filled by JsonUtility.
    /// A host may also <see cref="Register"/> an object under a path (the prefabs a build would hold).
    /// </summary>
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static string folder => Path.Combine(Application.root, "Resources");

        /// <summary>Registers an object that Load returns for <paramref name="path"/> (the stand-in's side).</summary>
        public static void Register(string path, Object asset) { _registered[path] = asset; }

        internal static void Clear() { _registered.Clear(); _loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (_registered.TryGetValue(path, out var reg) && reg && systemTypeInstance.IsInstanceOfType(reg)) return reg;
            string key = systemTypeInstance.FullName + ":" + path;
            if (_loaded.TryGetValue(key, out var cached) && cached) return cached;
            Object result = Loaders.Select(l => l(path, systemTypeInstance)).FirstOrDefault(o => o != null);
            if (result != null)
            {
                result.name = Path.GetFileName(path);
                _loaded[key] = result;
            }
            return result;
        }

        /// <summary>Readers of files under the Resources folder; other parts of the stand-in add theirs.</summary>
        public static readonly List<Func<string, Type, Object>> Loaders = new List<Func<string, Type, Object>>
        {
            (path, type) =>
            {
                if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
                foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".lua", ".csv", ".html", ".yaml" })
                {
                    string f = Path.Combine(folder, path + ext);
                    if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f));
                }
                return null;
            },
            (path, type) =>
            {
                string f = Path.Combine(folder, path + ".asset");
                if (!File.Exists(f) || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
                return ScriptableObject.CreateInstance(type, File.ReadAllText(f));
            },
        };

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Finish();
            return r;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindAll(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindAll(type); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
