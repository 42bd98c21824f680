/*
 * Moves between scenes while keeping a history stack, so a later Back can return to the previous
 * scene by reactivating it instead of loading it again. A jump names scenes to disable (their
 * active root objects are switched off but the scene stays loaded), scenes to keep untouched, and
 * a target. Every other loaded scene is unloaded. Each stage calls the registered SceneConfig of
 * the affected scenes: PreLeave, PreJump, PreFreeRes, Disable, progress updates, Leave, then
 * Jumped or Enable. A handler may hold the shared SceneJumpOp to delay the next stage or cancel
 * it. The coroutines run on one lazily created persistent instance, and the static _jumping flag
 * refuses overlapping jumps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// SceneJumpManager lets you jump in between scenes A and B and back, without loading A every time you get back from B.
/// This is done by inactivating the root objects of A during the time you're in scene B.
/// Useful to do transitions between scenes.
/// </summary>
public class SceneJumpManager : MonoBehaviour
{
    /// <summary>
    /// Snapshot of a disabled scene: the instance IDs of the root objects that were active and were
    /// switched off, so that only those are switched back on later.
    /// </summary>
    class SceneSnap{
        public HashSet<int> activeRootObjects = new HashSet<int>();
    }
    public class SceneInfos{
        public string activeSceneName;
        public List<string> otherScenes = new List<string>();
    }

    /// <summary>
    /// Callbacks per scene name, at most one per name; scenes without an entry get no callbacks.
    /// </summary>
    static Dictionary<string,SceneConfig> _sceneConfigs = new Dictionary<string,SceneConfig>();
    /// <summary>
    /// History of scenes left by jumps, newest last; each entry holds the scene that was active and
    /// the kept or disabled scenes to restore with it.
    /// </summary>
    static List<SceneInfos> _sceneStack = new List<SceneInfos>();
    /// <summary>
    /// Scenes currently disabled by DisableScene, keyed by name; an entry counts only while the
    /// scene is still loaded.
    /// </summary>
    static Dictionary<string, SceneSnap> _disabledScenes = new Dictionary<string, SceneSnap>();
    /// <summary>
    /// Set while _Jump or _Back is running; JumpTo and Back refuse to start while it is set.
    /// </summary>
    static bool _jumping = false;
    /// <summary>
    /// The operation of the running jump, shared with the config handlers, and cleared when the
    /// coroutine ends or is cancelled.
    /// </summary>
    static SceneJumpOp _jumpOp = null;

    static SceneJumpManager _instance;

    /// <summary>
    /// Drops the snapshot when a scene unloads, so a later copy loaded under the same name is not
    /// taken as disabled.
    /// </summary>
    static SceneJumpManager() {
        SceneManager.sceneUnloaded += ( s) => {
            _disabledScenes.Remove(s.name);
        };
    }


    /// <summary>
    /// Determines whether the scene is disable.
    /// </summary>
    /// <returns><c>true</c> if disable is scene the specified sceneName; otherwise, <c>false</c>.</returns>
    /// <param name="sceneName">Scene name.</param>
    public static bool IsSceneDisable(string sceneName) {

        // Both checks are needed: a stale entry for a scene that is no longer loaded must not
        // count.
        return SceneManager.GetSceneByName (sceneName).isLoaded && _disabledScenes.ContainsKey (sceneName);
    }

    void Awake() {
        // Persists across single-mode loads so the coroutines started on it are not stopped
        // halfway through a jump.
        DontDestroyOnLoad(gameObject);
        // Awake runs when Instance first creates the component, so a stack seeded before the first
        // jump is cleared at that point.
        ResetStack ();
    }

    public static void ResetStack()
    {
        _sceneStack.Clear();
    }

    /// <summary>
    /// Seeds the history with bare entries, oldest first; returning to one of these restores no
    /// companion scenes.
    /// </summary>
    public static void ResetStack(params string[] sceneStack)
    {
        _sceneStack.Clear();
        foreach(string name in sceneStack)
        {
            _sceneStack.Add(new SceneInfos(){activeSceneName = name});
        }
    }

    /// <summary>
    /// Leaves _disabledScenes alone, so scenes already disabled stay disabled and recorded.
    /// </summary>
    public static void Reset()
    {
        _sceneConfigs.Clear();
        _sceneStack.Clear();
    }

    /// <summary>
    /// Throws on a second registration for the same name; call UnregConfig first to replace one.
    /// </summary>
    public static void RegConfig(string sceneName,SceneConfig config)
    {
        if(_sceneConfigs.ContainsKey(sceneName))
        {
            throw new Exception("Already register a config for scene:"+sceneName);
        }
        _sceneConfigs.Add(sceneName, config);
    }

    public static SceneConfig GetConfig(string sceneName)
    {
        if(_sceneConfigs.ContainsKey(sceneName))
        {
            return _sceneConfigs[sceneName];
        }
        return null;
    }

    public static bool UnregConfig(string sceneName)
    {
        return _sceneConfigs.Remove(sceneName);
    }

    /// <summary>
    /// Plain jump: every loaded scene except the target is unloaded, and the current scene is
    /// pushed for Back.
    /// </summary>
    public static void JumpTo(string toScene)
    {
        if(_jumping)
        {
            Debug.LogWarning("SceneManager is Jumping now!Can not to "+toScene);
            return;
        }
        _jumping = true;
        Instance.StartCoroutine(_Jump(null,null,toScene,ToSceneMode.Single));
    }

    public static void JumpTo(string toScene,ToSceneMode toSceneMode)
    {
        if (_jumping) 
        {
            Debug.LogWarning ("SceneManager is Jumping now!Can not to " + toScene);
            return;
        }
        // Replace only differs in that the scene left is not pushed, so Back skips it; any other
        // mode behaves like JumpTo(toScene).
        if (toSceneMode == ToSceneMode.Replace) {
            _jumping = true;
            Instance.StartCoroutine (_Jump (null, null, toScene, toSceneMode));
        } 
        else
        {
            JumpTo(toScene);
        }
    }
    /// <summary>
    /// Jump to toScene, keeping the specified scenes loaded.
    /// </summary>
    public static void JumpTo(string[] keepingScene, string toScene)
    {
        if (_jumping)
        {
            Debug.LogWarning("SceneManager is Jumping now!Can not to " + toScene);
            return;
        }
        _jumping = true;
        Instance.StartCoroutine(_Jump(null, keepingScene, toScene, ToSceneMode.Single));
    }

    /// <summary>
    /// Scenes in disableScenes stay loaded with their roots switched off, so Back can re-enable
    /// them; names that are not loaded are ignored.
    /// </summary>
    public static void JumpTo(string[] disableScenes, string[] keepScenes, string toScene)
    {
        if (_jumping)
        {
            Debug.LogWarning("SceneManager is Jumping now!Can not to " + toScene);
            return;
        }
        _jumping = true;
        Instance.StartCoroutine(_Jump(disableScenes, keepScenes, toScene, ToSceneMode.Single));
    }

    public static bool isJumping
    {
        get{
            // Also reports true while a handler still holds the operation after _jumping was
            // cleared, for example during Jumped.
            if (_jumpOp == null)
                return _jumping;
            return _jumping || _jumpOp.keepWaiting;
        }
        // The value assigned is ignored: any assignment clears _jumping.
        private set{ 
            _jumping = false;
        }
    }

    public static string current{
        get{ return SceneManager.GetActiveScene ().name; }
    }

    private static List<Scene> GetAllLoadedScenes()
    {
        List<Scene> scenes = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.isLoaded)
            {
                scenes.Add(scene);
            }
        }
        return scenes;
    }

    private static List<string> GetAllLoadedSceneNames()
    {
        IEnumerable<string> names = GetAllLoadedScenes ().Select(scene => scene.name);
        return names.ToList();
    }

    /// <summary>
    /// Runs a jump in stages, checking after each callback whether a handler holds or cancelled the
    /// operation. All cancel points come before the load starts; once loading begins the jump runs
    /// to the end.
    /// </summary>
    static IEnumerator _Jump(string[] disableScenes, string[] keepingScene,string toSceneName,ToSceneMode toMode, string[] resetStack = null)
    {
        Debug.Log("<color=#FFFF00>[SceneJumpManager] Jump to "+toSceneName+"</color>");
        // Evaluated lazily, but over a list snapshot taken now, so later unloads do not change it.
        IEnumerable<string> loadedScenes =  GetAllLoadedScenes ().Select(s => s.name);
        
        bool hasScenesStay = false;

        //让场景暂停运作 预加载目标场景 之后在切换场景
        IEnumerable<string> shouldDisableScenes;
        // Only requested names that are actually loaded are disabled or kept.
        if (disableScenes != null)
            shouldDisableScenes = new List<string>(loadedScenes.Intersect(disableScenes));
        else
            shouldDisableScenes = new List<string>();

        IEnumerable<string> shouldKeepScenes;
        if (keepingScene != null)
            shouldKeepScenes = loadedScenes.Intersect(keepingScene);
        else
            shouldKeepScenes = new List<string>();
        // Copied into a list so the set stays fixed while scenes are unloaded below; the active
        // scene is in it unless it was asked to be kept or disabled.
        IEnumerable<string> shouldUnloadScenes = new List<string>(loadedScenes.Except(shouldDisableScenes).Except(shouldKeepScenes));
        // With nothing staying, a single-mode load can replace everything; otherwise the other
        // scenes are unloaded by hand and the target is loaded additively.
        hasScenesStay = shouldDisableScenes.Count()  + shouldKeepScenes.Count() > 0;

        string fromSceneName = SceneManager.GetActiveScene().name;
        SceneJumpOp op = new SceneJumpOp(fromSceneName,toSceneName);
        _jumpOp = op;
        SceneConfig fromConfig = GetConfig(fromSceneName);
        SceneConfig toConfig = GetConfig(toSceneName);
        DateTime now = DateTime.Now;
        // PreLeave is called for each scene to be unloaded, one after another; each handler may
        // hold the op, and the loop waits before moving to the next scene.
        foreach (var unloadSceneName in shouldUnloadScenes)
        {
            Debug.Log("[SceneJumpManager]PreLeave " + unloadSceneName);
            SceneConfig unloadSceneCfg = GetConfig(unloadSceneName);
            if (unloadSceneCfg != null)
                unloadSceneCfg.InvokePreLeave (op);
            // Yielding the op while a handler holds it pauses the coroutine before the cancel
            // check.
            if (op.keepWaiting)
                yield return op;
            if(op.IsCanceled){
                isJumping = false;
                _jumpOp = null;
                yield break;
            }
        }

        // Progress steps: 0.1 after PreLeave, 0.2 after PreJump, the load maps into 0.2 to 0.9,
        // and 1 at the end.
        op.progress = 0.1f;
        if (toConfig != null)
            toConfig.InvokeProgressUpdate(op);

        Debug.Log("[SceneJumpManager]PreJump " + op.to);
        if (toConfig != null)
            toConfig.InvokePreJump(op);

        if (op.keepWaiting)
            yield return op;
        if (op.IsCanceled)
        {
            isJumping = false;
            _jumpOp = null;
            yield break;
        }

        op.progress = 0.2f;
        if (toConfig != null)
            toConfig.InvokeProgressUpdate(op);

        // 卸载的场景执行预释放清理
        foreach (var unloadSceneName in shouldUnloadScenes)
        {
            SceneConfig unloadSceneConfig = GetConfig(unloadSceneName);
            if (unloadSceneConfig != null)
                unloadSceneConfig.InvokePreFreeRes(op);
            if (op.keepWaiting)
                yield return op;
            if (op.IsCanceled)
            {
                isJumping = false;
                _jumpOp = null;
                yield break;
            }
        }
        // Scenes are disabled before the Disable callback runs; if that handler cancels, scenes
        // disabled so far in this loop stay disabled.
        foreach(var disableSceneName in shouldDisableScenes)
        {
            if (toMode == ToSceneMode.Single)
            {
                DisableScene(disableSceneName);
                SceneConfig cfg = GetConfig(disableSceneName);
                if (cfg != null)
                {
                    cfg.InvokeDisable(op);
                    if (op.keepWaiting)
                        yield return op;
                    if (op.IsCanceled)
                    {
                        isJumping = false;
                        _jumpOp = null;
                        yield break;
                    }
                }
            }
        }

        AsyncOperation asyncOp;
        // Activation is held back so the new scene does not start until the loop below has
        // reported loading progress.
        if (!hasScenesStay)
        {
            asyncOp = SceneManager.LoadSceneAsync(toSceneName, LoadSceneMode.Single);
            asyncOp.allowSceneActivation = false;
        }

        else
        {
            // Only the computed set is unloaded; kept and disabled scenes stay loaded next to the
            // target.
            foreach (var unloadSceneName in shouldUnloadScenes)
            {
                SceneManager.UnloadScene(unloadSceneName);
            }
            asyncOp = SceneManager.LoadSceneAsync(toSceneName, LoadSceneMode.Additive);
            asyncOp.allowSceneActivation = false;
        }

        // With activation held back, progress stops at 0.9, so the loop stops there; for example
        // 0.5 loaded gives 0.2 + 0.35 = 0.55 and 0.9 is never reported.
        while (asyncOp.progress < 0.9f)
        {
            op.progress = 0.2f + ( asyncOp.progress * 0.7f);
            if (toConfig != null)
                toConfig.InvokeProgressUpdate(op);
            yield return null;
        }

        // Letting activation through and then yielding the operation waits until the target is
        // fully loaded, so SetActiveScene below can find it.
        asyncOp.allowSceneActivation = true;

        yield return asyncOp;

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(toSceneName));
        // The requested names are stored, not only those that were loaded; Back calls EnableScene
        // on each and skips names that are not disabled.
        IEnumerable<string> otherScenes = new List<string>();
        if (keepingScene != null) {
            otherScenes = otherScenes.Union (keepingScene);
        }

        if (disableScenes != null) {
            otherScenes = otherScenes.Union (disableScenes);
        }

        // Replace jumps add nothing, so Back returns to the scene that was current before the
        // replaced one.
        if (toMode != ToSceneMode.Replace) {
            _sceneStack.Add (new SceneInfos(){ activeSceneName = fromSceneName, otherScenes = new List<string>(otherScenes)});
        }

        foreach (var unloadSceneName in shouldUnloadScenes) {
            Debug.Log ("[SceneJumpManager]Leaved " + unloadSceneName);
            SceneConfig unloadSceneCfg = GetConfig (unloadSceneName);
            if (unloadSceneCfg != null)
                unloadSceneCfg.InvokeLeave (op);
        }

        op.progress = 1;
        //通知切换场景结束
        if (toConfig != null)
            toConfig.InvokeProgressUpdate(op);
        // None of the public JumpTo overloads pass resetStack, so this only runs for callers that
        // supply it.
        if (resetStack != null)
            ResetStack(resetStack);

        // Cleared before Jumped runs, so a Jumped handler can already start another jump.
        isJumping = false;

        Debug.Log("[SceneJumpManager]Jumped " + op.to);
        if(toConfig != null)
            toConfig.InvokeJumped(op);
        
        // The op is cleared only after any handler holding it in Jumped lets go, so isJumping
        // stays true meanwhile.
        if (op.keepWaiting)
            yield return op;
        
        _jumpOp = null;
        Debug.Log("[SceneJumpManager]Time Cost :" + (DateTime.Now - now).TotalSeconds);
    }

    /// <summary>
    /// 返回上一场景
    /// </summary>
    public static void Back()
    {
        Instance.StartCoroutine(_Back());
    }

    /// <summary>
    /// 返回上一场景,keepingScene中的场景不卸载
    /// </summary>
    public static void Back(string[] keepingScene)
    {
        Instance.StartCoroutine(_Back(keepingScene));
    }

    private static string PopSceneName()
    {
        SceneInfos info = PopScene();
        return info.activeSceneName;
    }

    /// <summary>
    /// Expects a non-empty stack; the last entry is the most recent scene left.
    /// </summary>
    private static SceneInfos PopScene()
    {
        var toInfos = _sceneStack[_sceneStack.Count - 1];
        _sceneStack.RemoveAt(_sceneStack.Count - 1);
        return toInfos;
    }

    public static string GetPreScene(int index)
    {
        // Index 0 is the top of the stack: with [A, B], 0 gives B, 1 gives A and 2 gives null.
        int getIndex = _sceneStack.Count - index -1;
        if (getIndex < 0)
            return null;
        var entry = _sceneStack[getIndex];
        return entry.activeSceneName;
    }
    /// <summary>
    /// Returns to the scene at the top of the stack. A disabled target is re-enabled in place; a
    /// target that is no longer loaded is loaded again. Scenes stored with the entry are
    /// re-enabled, and the others are unloaded unless kept. Expects at least one stack entry.
    /// </summary>
    static IEnumerator _Back(string[] keepingScene =  null)
    {
        if (_jumping)
        {
            Debug.LogError("Scene is in jumping,Can not jump now!");
            yield break;
        }

        var fromScene = SceneJumpManager.current;
        // The entry is only read here and popped once no handler can cancel, so a cancelled Back
        // keeps it.
        SceneInfos toSceneInfos = _sceneStack[_sceneStack.Count - 1];
        // The flag is set only after the guard, so a refused Back leaves the running jump's state
        // alone.
        _jumping = true;

        List<string> loadedSceneNames = GetAllLoadedSceneNames();
        // Scenes stored with the entry, the target itself and any kept scenes stay; every other
        // loaded scene gets the leave and free callbacks.
        List<string> shouldUnloadScenes = loadedSceneNames.Except(toSceneInfos.otherScenes).ToList();
        shouldUnloadScenes.Remove(toSceneInfos.activeSceneName);
        if (keepingScene != null)
            shouldUnloadScenes = shouldUnloadScenes.Except(keepingScene).ToList();
        Debug.LogFormat("[SceneJumpManager]Back from {0} to {1}",fromScene, toSceneInfos.activeSceneName);
        SceneConfig fromConfig = GetConfig(fromScene);
        DateTime now = DateTime.Now;

        SceneJumpOp op = new SceneJumpOp(fromScene, toSceneInfos.activeSceneName);
        _jumpOp = op;
        //场景退出前
        foreach (var unloadScene in shouldUnloadScenes)
        {
            SceneConfig cfg = GetConfig(unloadScene);
            if (cfg != null)
            {
                Debug.LogFormat("[SceneJumpManager]PreLeave Scene {0}", unloadScene);
                cfg.InvokePreLeave(op);
                if (op.keepWaiting)
                    yield return op;

                //跳转被取消
                if (op.IsCanceled)
                {
                    _jumpOp = null;
                    _jumping = false;
                    yield break;
                }
            }
        }
        // PreJump and the early progress steps only apply when the target must be loaded, not when
        // it is re-enabled.
        if (!SceneJumpManager.IsSceneDisable(toSceneInfos.activeSceneName))
        {
            SceneConfig cfg = GetConfig(toSceneInfos.activeSceneName);
            op.progress = 0.1f;
            //场景加载前
            Debug.LogFormat("[SceneJumpManager]PreJump Scene {0}", toSceneInfos.activeSceneName);
            if (cfg != null)
                cfg.InvokeProgressUpdate(op);
            if (cfg != null)
                cfg.InvokePreJump(op);

            if (op.keepWaiting)
            {
                yield return op;
            }
                
            //跳转被取消
            if (op.IsCanceled)
            {
                _jumpOp = null;
                _jumping = false;
                yield break;
            }
            op.progress = 0.2f;
            if (cfg != null)
                cfg.InvokeProgressUpdate(op);
        }

        //有场景要卸载时,执行预释放
        foreach (var unloadScene in shouldUnloadScenes)
        {
            SceneConfig cfg = GetConfig(unloadScene);
            if (cfg != null)
            {
                cfg.InvokePreFreeRes(op);
                if (op.keepWaiting)
                    yield return op;

                //跳转被取消
                if (op.IsCanceled)
                {
                    _jumpOp = null;
                    _jumping = false;
                    yield break;
                }
            }


        }
        // Past this point no handler can cancel, so the entry is removed here.
        SceneJumpManager.PopScene();

        //卸载所有场景（除了keepingScene）
        if (keepingScene != null)
        {
            // Unloads every scene not named in keepingScene, target and stored scenes included. It
            // walks from the last index down so that unloading does not shift indexes still to
            // visit.
            for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
            {
                Scene sceneAt = SceneManager.GetSceneAt(i);
                if (keepingScene.Contains(sceneAt.name))
                {
                    continue;
                }
                Debug.LogFormat("[SceneJumpManager]UnloadScene {0}",sceneAt.name);
                SceneManager.UnloadScene(sceneAt.name);
            }
        }

        bool enableSceneSuccess = false;
        List<string> didJumpScenes = new List<string>();
        List<string> didEnableScenes = new List<string>();
        //加载目标场景
        if (!SceneJumpManager.IsSceneDisable(toSceneInfos.activeSceneName))
        {
            SceneConfig cfg = GetConfig(toSceneInfos.activeSceneName);
            Debug.LogFormat("[SceneJumpManager]LoadSceneAsync {0}", toSceneInfos.activeSceneName);
            // A single-mode load would unload the kept and companion scenes too, so when any of
            // them stay and the target is not loaded, the others are unloaded by hand and the
            // target is loaded additively.
            bool hasScenesStay = GetAllLoadedSceneNames().Except(shouldUnloadScenes).Any()
                && !SceneManager.GetSceneByName(toSceneInfos.activeSceneName).isLoaded;
            // When keepingScene was given, the loop above already unloaded the scenes.
            if (hasScenesStay && keepingScene == null)
            {
                foreach (var unloadScene in shouldUnloadScenes)
                    SceneManager.UnloadScene(unloadScene);
            }
            // Without any staying scene, a single-mode load replaces all loaded scenes at once.
            AsyncOperation asyncOp = SceneManager.LoadSceneAsync(toSceneInfos.activeSceneName, hasScenesStay ? LoadSceneMode.Additive : LoadSceneMode.Single);
            asyncOp.allowSceneActivation = false;
            // Same mapping as in _Jump: activation is held back until loading reaches 0.9,
            // reporting 0.2 to 0.83 meanwhile.
            while (asyncOp.progress < 0.9f)
            {
                op.progress = 0.2f + (asyncOp.progress * 0.7f);
                if (cfg != null)
                    cfg.InvokeProgressUpdate(op);
                yield return null;
            }

            asyncOp.allowSceneActivation = true;

            yield return asyncOp;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(toSceneInfos.activeSceneName));
            didJumpScenes.Add(toSceneInfos.activeSceneName);
        }
        else
        {
            // Re-enable path: the unloads finish one by one before the target is made active and
            // its root objects are restored.
            foreach (var unloadScene in shouldUnloadScenes)
            {
                Debug.LogFormat("[SceneJumpManager]UnloadSceneAsync {0}",unloadScene);
                AsyncOperation asyncOp = SceneManager.UnloadSceneAsync(unloadScene);
                yield return asyncOp;
            }
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(toSceneInfos.activeSceneName));
            enableSceneSuccess = SceneJumpManager.EnableScene(toSceneInfos.activeSceneName);
            Debug.LogFormat("[SceneJumpManager]EnableScene {0}", toSceneInfos.activeSceneName);
            if (enableSceneSuccess)
            {
                didEnableScenes.Add(toSceneInfos.activeSceneName);
            }
        }
        // EnableScene returns false for names that are not disabled, such as kept scenes or ones
        // that are no longer loaded, so only scenes actually restored get Enable.
        foreach(var otherScene in toSceneInfos.otherScenes)
        {
            SceneConfig cfg = GetConfig(otherScene);
            bool exist = SceneJumpManager.EnableScene(otherScene);
            Debug.LogFormat("[SceneJumpManager]EnableScene {0}", otherScene);
            if (exist)
            {
                didEnableScenes.Add(otherScene);
            }
        }

        // Leave is called only after loading or enabling is done, for the scenes computed at the
        // start.
        foreach (var scene in shouldUnloadScenes)
        {
            SceneConfig cfg = GetConfig(scene);
            if (cfg != null)
                cfg.InvokeLeave(op);
        }

        // Cleared before Jumped and Enable so their handlers can start a new jump.
        SceneJumpManager._jumping = false;
        foreach(var scene in didJumpScenes)
        {
            SceneConfig cfg = GetConfig(scene);
            if(cfg != null)
                cfg.InvokeJumped(op);
        }

        foreach(var scene in didEnableScenes)
        {
            SceneConfig cfg = GetConfig(scene);
            if (cfg != null)
                cfg.InvokeEnable(op);
        }

        // Progress 1 and clearing the op wait until handlers holding the op from Jumped or Enable
        // let go.
        if (op.keepWaiting)
            yield return op;
        
        op.progress = 1;
        SceneConfig toMainCfg = GetConfig(toSceneInfos.activeSceneName);
        if (toMainCfg != null)
            toMainCfg.InvokeProgressUpdate(op);

        _jumpOp = null;

        Debug.Log("[SceneJumpManager]Time Cost :" + (DateTime.Now - now).TotalSeconds);
    }

    /// <summary>
    /// Returns false when the scene is not loaded or not disabled; otherwise restores the snapshot
    /// and returns true.
    /// </summary>
    public static bool EnableScene(string sceneName)
    {
        if (!SceneJumpManager.IsSceneDisable(sceneName))
            return false;
        Scene disableScene = SceneManager.GetSceneByName(sceneName);

        // Only roots recorded at disable time are switched on, so roots that were already inactive
        // then stay inactive.
        HashSet<int> activeRootObjects = _disabledScenes[sceneName].activeRootObjects;
        GameObject[] rootObjs = disableScene.GetRootGameObjects();
        foreach(var obj in rootObjs)
        {
            if(activeRootObjects.Contains(obj.GetInstanceID()))
                obj.SetActive(true);
        }

        // Removing the entry lets the scene be disabled again later with a fresh snapshot.
        _disabledScenes.Remove(sceneName);
        return true;
    }

    /// <summary>
    /// Does nothing for a scene that is not loaded.
    /// </summary>
    public static void DisableScene(string sceneName)
    {
        Scene disableScene = SceneManager.GetSceneByName(sceneName);
        if (!disableScene.isLoaded)
            return;

        // A second disable would snapshot roots that are already off and lose the original set, so
        // it is skipped.
        if(SceneJumpManager.IsSceneDisable(sceneName))
            return;
        GameObject[] rootObjs = disableScene.GetRootGameObjects();
        HashSet<int> activeRootObjects = new HashSet<int>();
        foreach(var obj in rootObjs)
        {
            // activeSelf, not activeInHierarchy, is recorded, since it is the root's own flag that
            // SetActive changes and restores.
            if(obj.activeSelf)
            {
                activeRootObjects.Add(obj.GetInstanceID());
                obj.SetActive(false);
            }
        }
        
        SceneSnap snap = new SceneSnap();
        snap.activeRootObjects = activeRootObjects;
        _disabledScenes.Add(sceneName, snap);
    }

    /// <summary>
    /// 管理器.
    /// </summary>
    /// <value>The instance.</value>
    public static SceneJumpManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first use; adding the component runs Awake, which marks it persistent
                // and clears the stack.
                _instance = new GameObject("SceneJumpManager").AddComponent<SceneJumpManager>();
            }
            return _instance;
        }
    }

}
