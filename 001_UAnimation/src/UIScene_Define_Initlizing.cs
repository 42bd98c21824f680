/*
 * Drives the scene's lifecycle. Awake registers the scene and builds the UI cache. Start announces
 * the cached UI, then restores any saved page stack or opens defaultUIPage. OnDestroy can save the
 * stack for the next scene with the same name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour {
    
    private bool _started = false;
    private bool _initlized = false;
    public bool saveStateWhenDestroy = false;
    private void Awake()
    {
        UISceneManager.RegisterScene(this);
        Warm(this.gameObject);
        BuildPages();
    }
    private AsyncAction _asyncLoadPageTask;
    private void Start()
    {
        foreach(var key in _uiCache.KeySet)
        {
            NotifyUIAttached(_uiCache.Get(key));
        }
        // Set before restoring, so ToPage calls from here on act on real pages instead of being
        // recorded into the saved State.
        _started = true;
        var recover = RecoverPageStack();
        if (recover)
        {
        }
        else
        {
            if (_pageGroupStack.Count == 0)
            {
                ToPage(defaultUIPage);
            }
        }
        if (onStart != null)
        {
            onStart();
        }
        _initlized = true;
    }
    
    private void OnDestroy()
    {
        UISceneManager.UnregisterScene(this);
        this.onStart = null;
        if (saveStateWhenDestroy)
        {
            SaveSceneState();
        }
    }
    
    public bool IsInitlized
    {
        get { return _initlized; }
    }
}
