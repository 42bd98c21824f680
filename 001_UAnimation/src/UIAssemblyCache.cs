/*
 * A static registry of loaded UI elements keyed by path, plus a persistent singleton component
 * that hosts coroutines and applies pending show/hide changes. Load fetches synchronously through
 * the loader delegate, while LoadAsync goes through loaderAsync in a coroutine. Both cache the
 * result, name it after the file and attach it to the current UIScene, or to the first Canvas when
 * there is no scene. Show and Hide on UIAssembly call MarkDirty, and LateUpdate drains that list
 * into UpdateIfDirty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using UnityEngine;
using System.IO;

public class UIAssemblyCache : MonoBehaviour
{
    public enum LoadMode
    {
        Direct,//直接从工程目录读
        Custom,//需要提供自定义加载方法
        PreCache,//预缓存
        FromAsset,//从资源加载
    }

    /// <summary>
    /// Load throws if this is not set when the path is not already cached.
    /// </summary>
    public static Func<string, UIAssembly> loader;
    /// <summary>
    /// Receives the path, an AsyncAction whose value is read as the UIAssembly once it completes,
    /// and the requested parent.
    /// </summary>
    public static Action<string, AsyncAction, Transform> loaderAsync; 

    public static bool debugOn = true;

    public static LoadMode loadMode { get; set; }

    /// <summary>
    /// Returns Custom whatever loadMode was set to.
    /// </summary>
    public static LoadMode actualLoadMode => LoadMode.Custom;
    
    static Dictionary<string, UIAssembly> _cache = new Dictionary<string, UIAssembly>();

    /// <summary>
    /// 通过path获取ui(panel,popup等每个UI界面独一无二的Key)
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static UIAssembly Get(string path)
    {
        if (path == null)
            throw new Exception("Page name can not be null!");
        
        // An entry whose object was destroyed compares equal to null; it is removed so the next
        // Load reloads it.
        if (_cache.ContainsKey(path))
        {
            var ui = _cache[path];

            //检查引用的对象
            if (ui == null)
            {
                _cache.Remove(path);
                return null;
            }
            
            return ui;
        }
        return null;
    }

    static void AddToCache(string path, UIAssembly ui)
    {
        if (path == null)
            throw new Exception("Page name can not be null!");
        if (_cache.ContainsKey(path))
        {
            _cache[path] = ui;
        }
        else
        {
            _cache.Add(path, ui);
        }
    }

    static List<UIAssembly> _dirtyAssembly = new List<UIAssembly>();


    static Canvas _canvas;

    public static Canvas canvas
    {
        get
        {
            // The first Canvas found is cached, and it is searched for again once that one is
            // destroyed.
            if (_canvas == null)
                _canvas = FindObjectOfType<Canvas>();
            return _canvas;
        }
    }

    /// <summary>
    /// 异步载入
    /// </summary>
    /// <param name="path"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static AsyncAction LoadAsync(string path, Transform parent)
    {
        Debug.Log("load ui async at " + path);
        DateTime startTime = DateTime.Now;
        var req = new AsyncAction();
        Instance.StartCoroutine(_LoadAsync(path, parent, () =>
        {
            if(debugOn)
                Debug.Log("cost time:" + (DateTime.Now - startTime).TotalSeconds);
            req.Complete(Get(path));
        }));
        return req;
    }
    public static AsyncAction LoadAsync(string path)
    {
        var scene = UISceneManager.current;
        
        Transform parent = null;
        if (scene != null) 
            parent = scene.transform;
        return LoadAsync(path, parent);
    }

    /// <summary>
    /// 异步载入ui
    /// </summary>
    /// <param name="path"></param>
    /// <param name="onDone"></param>
    /// <returns></returns>
    static IEnumerator _LoadAsync(string path, Transform parent, Action onDone)
    {
        var req = new UIActionOp();
        if (req.keepWaiting) yield return req;
        if (req.isCanceled)
        {
            onDone();
            yield break;
        }
    
        // An already cached element completes immediately and is neither renamed nor reattached.
        UIAssembly ui = Get(path);
        if (ui != null)
        {
            onDone();
            yield break;
        }

        Action runtimeLoad = () =>
        {
            // Wait is set before the loader runs, so that a loader completing synchronously clears
            // it with Pulse before the yield below.
            req.Wait();
            var action = new AsyncAction();
            loaderAsync(path, action, parent);
            action.OnCompleted(() =>
            {
                ui = action.value as UIAssembly;
                if (ui == null)
                {
                    Debug.LogError("Load Assembly failed:" + path);
                    req.Cancel();
                }
                else
                {
                    AddToCache(path, ui);
                    req.Pulse();
                }
            });
        };

        runtimeLoad();

        // Resumes after Pulse on success or Cancel on failure; a failed load still calls onDone,
        // so the caller's Get returns null.
        yield return req;
        if (req.isCanceled)
        {
            onDone();
            yield break;
        }

        yield return null;//must wait
        ui.name = Path.GetFileNameWithoutExtension(path);
        AttachUIToCurrentScene(ui);

        onDone();
    }

    public static UIAssembly Load(string path)
    {
        var ui = Get(path);

        if (ui == null)
        {
            Debug.LogFormat("[{0}]load ui at {1}", Time.time, path);
            ui = LoadWithCustom(path);
            
            if (ui == null)
                return null;
            // Add cannot collide here, because Get has already removed any entry under this path
            // whose object was destroyed.
            _cache.Add(path, ui);
            ui.name = Path.GetFileNameWithoutExtension(path);
            AttachUIToCurrentScene(ui);

        }
        
        
        return ui;
    }

    static UIAssembly LoadWithCustom(string path)
    {
        if (loader == null)
        {
            throw new Exception(
                "An custom loader should be set for UIManager in runtime");
        }

        return loader(path);
    }


    static void AttachUIToCurrentScene(UIAssembly ui)
    {
        if (UISceneManager.current == null)
        {
            Debug.LogWarning("[UIAssemblyCache] Attach failed! Current Scene is null!");
            // With no scene, the element is parented to the canvas and keeps its local layout,
            // because worldPositionStays is false.
            if(ui.transform.parent != canvas.transform)
                ui.transform.SetParent(canvas.transform,false);
        }
        else
        {
            if(debugOn)
                Debug.LogFormat("UIAssemblyCache] Attach ui {0} to scene {1}",ui, UISceneManager.current);
            UISceneManager.current.AddUI(ui);
        }
    }

    static UIAssemblyCache _instance;
    public static UIAssemblyCache Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on demand and kept across scene loads, so coroutines started on it
                // survive scene changes.
                _instance= new GameObject("UIManager").AddComponent<UIAssemblyCache>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }  
    }

    public static void MarkDirty(UIAssembly assembly)
    {
        // Remove then Add keeps each element once and puts it at the end; marking A, B, then A
        // gives [B, A].
        _dirtyAssembly.Remove(assembly);
        _dirtyAssembly.Add(assembly);
    }

    static List<UIAssembly> _updateList = new List<UIAssembly>();
    void LateUpdate()
    {
        // The dirty list is copied and cleared before the loop, so an element that calls Show or
        // Hide from an event handler during UpdateIfDirty is queued for the next frame instead of
        // changing this pass.
        _updateList.AddRange(_dirtyAssembly);
        _dirtyAssembly.Clear();
        for (int i = 0; i < _updateList.Count; i++)
        {
            var ui = _updateList.ElementAt(i);
            if(ui != null) 
                ui.UpdateIfDirty();
        }
        
        _updateList.Clear();
    }
    
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Forces the singleton to exist at startup so that LateUpdate runs before any element is
    /// marked dirty.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void MakeInstance()
    {
        var mgr = Instance;

    }
}
