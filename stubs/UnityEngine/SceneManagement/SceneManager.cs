// Stand-in for UnityEngine.SceneManagement: named scenes loaded single or additive, unloaded and made active; a loaded scene holds what the host registered for its name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>The stand-in's record of one loaded (or once loaded) scene.</summary>
    internal sealed class SceneRecord
    {
        internal string name;
        internal bool loaded;
    }

    /// <summary>
    /// A scene: a root object belongs to the scene that was active (or being loaded) when it was made;
    /// roots marked DontDestroyOnLoad belong to none.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneRecord record;

        internal Scene(SceneRecord record) { this.record = record; }

        public string name => record?.name;
        public bool isLoaded => record != null && record.loaded;

        public GameObject[] GetRootGameObjects()
        {
            if (!isLoaded) throw new ArgumentException("The scene is not loaded.");
            var self = record;
            return GameObject.Roots().Where(g => !g.dontDestroyOnLoad && SceneManager.RecordOf(g) == self).ToArray();
        }
    }

    /// <summary>
    /// Scenes are not read from files: <see cref="Register"/> gives the host's builder for a name, run
    /// when that scene loads (objects it makes belong to the new scene); an unregistered name loads an
    /// empty scene. <see cref="LoadScene(string, LoadSceneMode)"/> loads at once. An async load rises by
    /// 0.3 progress a frame up to 0.9, then activates on a later frame once allowSceneActivation is set;
    /// an async unload ends on the next frame. Async operations run one after another, in call order.
    /// The world starts with one empty scene named "".
    /// </summary>
    public static class SceneManager
    {
        static readonly List<SceneRecord> _loaded = new List<SceneRecord>();
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly List<SceneOperation> _queue = new List<SceneOperation>();
        static readonly SceneRecord _first;
        static SceneRecord _active;
        static SceneRecord _building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager()
        {
            _first = StartWorld();
            SceneHook.current = () => _building ?? _active;
            PlayerLoop.onLateFrame += Advance;
            PlayerLoop.onReset += () => { _builders.Clear(); StartWorld(); };
        }

        static SceneRecord StartWorld()
        {
            _loaded.Clear();
            _queue.Clear();
            _building = null;
            _active = new SceneRecord { name = "", loaded = true };
            _loaded.Add(_active);
            return _active;
        }

        /// <summary>Objects made before the stand-in's scenes existed belong to the first scene.</summary>
        internal static SceneRecord RecordOf(GameObject go) { return (go.sceneHandle as SceneRecord) ?? _first; }

        /// <summary>Sets what a scene of this name holds when it loads (the stand-in's side).</summary>
        public static void Register(string sceneName, Action build) { _builders[sceneName] = build; }

        public static int sceneCount => _loaded.Count;

        public static Scene GetActiveScene() { return new Scene(_active); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            _active = scene.record;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= _loaded.Count) throw new ArgumentException("Invalid scene index " + index);
            return new Scene(_loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_loaded.FirstOrDefault(r => r.name == name));
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneOperation(() => Load(sceneName, mode), true);
            _queue.Add(op);
            return op;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) { return UnloadNamed(sceneName); }

        static bool UnloadNamed(string sceneName)
        {
            var record = _loaded.FirstOrDefault(r => r.name == sceneName);
            if (record == null) return false;
            if (_loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported.");
                return false;
            }
            Unload(record);
            return true;
        }

        /// <summary>Null when no loaded scene has the name, as in Unity.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (GetSceneByName(sceneName).record == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new SceneOperation(() => UnloadNamed(sceneName), false);
            _queue.Add(op);
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in _loaded.ToArray()) Unload(old);
            var record = new SceneRecord { name = sceneName, loaded = true };
            _loaded.Add(record);
            if (mode == LoadSceneMode.Single || _active == null) _active = record;
            _builders.TryGetValue(sceneName, out var build);
            var outer = _building;
            _building = record;
            try { build?.Invoke(); }
            finally { _building = outer; }
            sceneLoaded?.Invoke(new Scene(record), mode);
        }

        static void Unload(SceneRecord record)
        {
            foreach (var root in GameObject.Roots())
                if (!root.dontDestroyOnLoad && RecordOf(root) == record) root.DestroyNow();
            record.loaded = false;
            _loaded.Remove(record);
            if (_active == record) _active = _loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(record));
        }

        /// <summary>Once a frame the first queued operation takes one step.</summary>
        static void Advance()
        {
            if (_queue.Count > 0 && _queue[0].Step()) _queue.RemoveAt(0);
        }

        sealed class SceneOperation : AsyncOperation
        {
            readonly Action _work;
            readonly bool _loading;
            int _steps;

            internal SceneOperation(Action work, bool loading)
            {
                _work = work;
                _loading = loading;
            }

            /// <summary>Returns true once the operation is done.</summary>
            internal bool Step()
            {
                if (_loading && progress < 0.9f)
                {
                    progress = Math.Min(0.9f, ++_steps * 0.3f);
                    return false;
                }
                if (!allowSceneActivation) return false;
                _work();
                Finish();
                return true;
            }
        }
    }
}
