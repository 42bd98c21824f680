/*
 * A UIAssembly that carries an unload strategy. Awake subscribes the page to its own OnPopup and
 * OnHideEnd events. After hiding, if its scene no longer lists the page by name, it raises
 * OnPopup. WhenPop destroys the page on popup, WhenHide destroys it after every hide, and Auto
 * leaves unloading to UICache.
 */
using UnityEngine;

public class UIPage : UIAssembly
{
    public enum UnloadStrategy
    {
        Never,
        WhenPop,//被弹出时移除
        WhenHide,//被关闭时移除
        Auto//会采用缓存机制进行管理
    }

    [SerializeField]
    private UnloadStrategy _unloadStrategy;
    
    private UIScene _belongScene;
    public bool pushable = true;
    public UnloadStrategy unloadStrategy => _unloadStrategy;

    void Awake()
    {
        EnsureUIEvent(UIEventType.OnPopup).AddListener(OnPopup);
        EnsureUIEvent(UIEventType.OnHideEnd).AddListener(OnHideEnd);
    }
    void OnPopup()
    {
        if (unloadStrategy == UnloadStrategy.WhenPop)
        {
            Destroy(gameObject);
        }
    }

    void OnHideEnd()
    {
        int board, index;
        UIScene scene = attachedScene;
        if (scene != null)
        {
            scene.LastIndexOfPage(name, out board, out index);
            // A negative board from LastIndexOfPage is treated as the page no longer being in the
            // scene.
            if (board < 0)
            {
                FireEvent(UIEventType.OnPopup);
            }
        }
        
        // Runs after the OnPopup check, so a WhenPop page that was popped is destroyed there
        // first.
        if (unloadStrategy == UnloadStrategy.WhenHide)
        {
            Destroy(gameObject);
        }
    }

    public UIScene uiScene
    {
        get
        {
            // GetComponentInParent also checks this object, and the first scene found is kept.
            if (_belongScene == null)
                _belongScene = GetComponentInParent<UIScene>();
            return _belongScene;
        }
    }
}
