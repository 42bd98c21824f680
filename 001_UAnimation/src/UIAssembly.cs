/*
 * A UI element whose Show and Hide calls only record the requested state and a delay, then mark
 * the element dirty with UIAssemblyCache. The cache's LateUpdate later calls UpdateIfDirty, which
 * runs ShowNow or HideNow. Showing runs a coroutine on the cache instance: it lets onPreShow hold
 * or cancel the show, fires OnShowBegin, waits for the delay and the Wait/Pulse gate, then
 * activates the object and fires OnShowEnd. Hiding fires OnHideBegin, waits the same way, then
 * deactivates the object and fires OnHideEnd. Events are kept as serialized type/UnityEvent pairs
 * that are created on first access.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIAssembly : MonoBehaviour
{
    /// <summary>
    /// 界面弹出前事件
    /// </summary>
    public System.Action<UIActionOp> onPreShow;
    
    /// <summary>
    /// 界面弹出事件
    /// </summary>
    [Obsolete]
    public UnityEvent onShow;
    /// <summary>
    /// 界面隐藏事件
    /// </summary>
    [Obsolete]
    public UnityEvent onHide;

    /// <summary>
    /// Only OnShowBegin, OnShowEnd, OnHideBegin, OnHideEnd, OnEnable and OnDisable are raised by
    /// this class's own code; OnPopup is raised only by callers through FireEvent.
    /// </summary>
    public enum UIEventType
    {
        OnShowBegin,
        OnShowEnd,
        OnHideBegin,
        OnHideEnd,
        OnEnable,
        OnDisable,
        OnPopup
    }
    
    [Serializable]
    public class UIEventEntry
    {
        [SerializeField]
        private UIEventType _eventType;
        [SerializeField]
        private UnityEvent _evt;

        public UIEventEntry()
        {
        }

        public UIEventEntry(UIEventType type)
        {
            this._eventType = type;
        }

        public UIEventType eventType => _eventType;

        /// <summary>
        /// The event is created lazily, so an entry built in code rather than deserialized never
        /// hands out null.
        /// </summary>
        public UnityEvent evt
        {
            get
            {
                if (_evt == null) _evt = new UnityEvent();
                return _evt;
            }
        }
    }

    [Serializable]
    public class UIEvents
    {
        [SerializeField]
        private List<UIEventEntry> _eventList = new List<UIEventEntry>();

        public void Clear()
        {
            _eventList.Clear();
        }

        public int eventCount => _eventList.Count;

        public bool Contains(UIEventType type)
        {
            return GetEntry(type) != null;
        }

        /// <summary>
        /// Linear search where the first match wins; if the serialized list ever held two entries
        /// of one type, the second would never be invoked.
        /// </summary>
        public UIEventEntry GetEntry(UIEventType type)
        {
            for (int i = 0; i < _eventList.Count; i++) {
                if (_eventList[i].eventType == type) {
                    return _eventList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Get-or-add, so code paths through EnsureUIEvent create at most one entry per event type.
        /// </summary>
        public UIEventEntry EnsureEntry(UIEventType type)
        {
            var entry = GetEntry(type);
            if (entry == null) {
                entry = new UIEventEntry(type);
                _eventList.Add(entry);
            }
            return entry;
        }
        
        public void InvokeEvent(UIEventType type)
        {
            var entry = GetEntry(type);
            // With no entry the call is a no-op, so firing an event that nobody subscribed to
            // costs only the search.
            if (entry == null) return;
            entry.evt.Invoke();
        }
    }

    [SerializeField]
    private UIEvents _uiEvents;

    public void FireEvent(UIEventType evt)
    {
        _uiEvents.InvokeEvent(evt);
    }
    
    protected virtual void OnDisable()
    {
        _uiEvents.InvokeEvent(UIEventType.OnDisable);
    }

    protected virtual void OnEnable()
    {
        _uiEvents.InvokeEvent(UIEventType.OnEnable);
    }
    
    /// <summary>
    /// These getters add an entry on first read, so even inspecting one changes the serialized
    /// list.
    /// </summary>
    public UnityEvent onDisable => EnsureUIEvent(UIEventType.OnDisable);
    
    public UnityEvent onShowBegin => EnsureUIEvent(UIEventType.OnShowBegin);

    public UnityEvent onShowEnd => EnsureUIEvent(UIEventType.OnShowEnd);

    public UnityEvent onHideBegin => EnsureUIEvent(UIEventType.OnHideBegin);

    public UnityEvent onHideEnd => EnsureUIEvent(UIEventType.OnHideEnd);

    #region unity lifecycle
    /// <summary>
    /// An element that had no Show requested before its first frame is switched off here; one that
    /// had Show requested stays active.
    /// </summary>
    void Start()
    {
        //如果是主动被隐藏的，那就先关掉
        if (!_targetShown)
            gameObject.SetActive(false);
    }


    #endregion
    #region visible control


    private bool _isShown = false;
    /// <summary>
    /// The requested state, set at once by Show and Hide; _isShown is only updated when the change
    /// is applied.
    /// </summary>
    private bool _targetShown = false;
    private Coroutine _showCoroutine = null;
    /// <summary>
    /// Shared by the next show or hide; each Show or HideDelay overwrites it, so only the most
    /// recent delay applies.
    /// </summary>
    private float _delay = 0;
    private Coroutine _hidingCoroutine = null;
    private UIShowOpition _showOpition = UIShowOpition.Top;
    /// <summary>
    /// While true, both the show and hide coroutines poll every frame and do not finish.
    /// </summary>
    private bool _waitForever = false;

    public UIScene attachedScene
    {
        get
        {
            // Starts at the parent, so a UIScene on this object itself is not returned.
            Transform trans = transform.parent;
            while (trans != null)
            {
                var scene = trans.GetComponent<UIScene>();
                if (scene != null)
                    return scene;

                trans = trans.parent;
            }

            return null;
        }
    }

    /// <summary>
    /// 上层关闭时会把下层所有的都关掉，所以需要有个机制在父层打开后根据状态打开子层
    /// </summary>
    public UIAssembly attachedUIAssembly
    {
        // GetComponentInParent on the parent also checks the parent itself, so this finds the
        // nearest enclosing UIAssembly other than this one.
        get { return transform.parent != null ? transform.parent.GetComponentInParent<UIAssembly>() : null; }
    }

    public void InvertVisible()
    {
        // Toggles against the requested state, so a show still waiting on its delay counts as
        // visible.
        if (isActive)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void InvertVisibleDelay(float showDelay, float hideDelay)
    {
        if (_targetShown)
        {
            HideDelay(hideDelay);
        }
        else
        {
            Show(showDelay);
        }
    }

    public void Show()
    {
        Show(0);
    }

    public void Show(float delay, UIShowOpition opition)
    {
        // A repeated Show is ignored, so its delay and option are discarded; for example
        // Show(0.5f) makes the next LateUpdate start a show that waits 0.5 seconds.
        if (_targetShown)
            return;
        _showOpition = opition;

        _targetShown = true;
        WaitForSeconds(delay);
        UIAssemblyCache.MarkDirty(this);
    }

    public void Show(float delay)
    {
        Show(delay, UIShowOpition.Top);
    }

    public virtual void Hide()
    {
        HideDelay(0);
    }

    public virtual void HideDelay(float delay)
    {
        if (!_targetShown)
            return;

        _targetShown = false;
        WaitForSeconds(delay);
        UIAssemblyCache.MarkDirty(this);
    }

    /// <summary>
    /// The show coroutine runs on the cache instance and the hide coroutine on this object, so each
    /// one is stopped on its owner; this lets a new request cancel one that is pending.
    /// </summary>
    void StopAll()
    {
        if (_showCoroutine != null)
        {
            UIAssemblyCache.Instance.StopCoroutine(_showCoroutine);
            _showCoroutine = null;
        }

        if (_hidingCoroutine != null)
        {
            StopCoroutine(_hidingCoroutine);
            _hidingCoroutine = null;
        }
    }

    void ShowNow()
    {
        StopAll();

        // Top moves the element to the end of its sibling list, which draws it above its siblings.
        if (_showOpition == UIShowOpition.Top)
            transform.SetAsLastSibling();

        // Run on the persistent cache instance because a coroutine cannot be started on an
        // inactive object, and this one is usually inactive before it is shown.
        _showCoroutine = UIAssemblyCache.Instance.StartCoroutine(_BeginShow());
    }

    IEnumerator _BeginShow()
    {
        // Handlers of onPreShow may call Wait on this op to hold the show until Pulse, or call
        // Cancel to abort it.
        var op = new UIActionOp();
        if (onPreShow != null)
        {
            onPreShow(op);
        }

        _uiEvents.InvokeEvent(UIEventType.OnShowBegin);

        if (op.keepWaiting)
            yield return op;
        // A canceled show skips InternalShow, so the object is not activated and OnShowEnd does
        // not fire.
        if (op.isCanceled)
            yield break;

        if (_delay > 0)
            yield return new WaitForSeconds(_delay);

        while (_waitForever)
            yield return null;

        // The coroutine lives on the cache instance and can outlast this object; Unity's
        // overloaded equality makes a destroyed component compare equal to null.
        if (this == null)
            yield break;

        InternalShow();
    }

    void InternalShow()
    {
        gameObject.SetActive(true);
        _isShown = true;

        // legacy support
        if (onShow != null)
        {
            onShow.Invoke();
        }
        
        _uiEvents.InvokeEvent(UIEventType.OnShowEnd);
    }

    #region UIEvents

    public UnityEvent EnsureUIEvent(UIEventType type)
    {
        var entry = _uiEvents.EnsureEntry(type);
        return entry.evt;
    }

    void OnHideEnd()
    {
        _isShown = false;
        gameObject.SetActive(false);
        _uiEvents.InvokeEvent(UIEventType.OnHideEnd);
    }

    void OnHideBegin()
    {
        if (onHide != null)
        {
            onHide.Invoke();
        }

        _uiEvents.InvokeEvent(UIEventType.OnHideBegin);
    }

    #endregion
    /// <summary>
    /// An object that is already inactive cannot run a coroutine, so both hide events fire at once
    /// and any delay or Wait is ignored.
    /// </summary>
    void HideNow()
    {
        StopAll();

        if (!gameObject.activeInHierarchy)
        {
            OnHideBegin();
            OnHideEnd();
        }
        else
        {
            _hidingCoroutine = StartCoroutine(_HideNow());
        }
    }
    public void WaitForSeconds(float delay)
    {
        _delay = delay;
    }
    public void Wait()
    {
        _waitForever = true;
    }

    public void Pulse()
    {
        _waitForever = false;
    }
    IEnumerator _HideNow()
    {
        OnHideBegin();

        if (_delay > 0)
            yield return new WaitForSeconds(_delay);

        while (_waitForever)
            yield return null;

        OnHideEnd();
    }

    public bool isActive => _targetShown;

    #endregion

    /// <summary>
    /// Called from UIAssemblyCache.LateUpdate for each element marked dirty, on the frame after
    /// Show or Hide was requested.
    /// </summary>
    internal void UpdateIfDirty()
    {
        if (_targetShown)
            ShowNow();
        else
            HideNow();
        _isShown = _targetShown;
    }

    protected virtual void OnDestroy()
    {
        // Legacy support
        onShow.RemoveAllListeners();
        onPreShow = null;
        onHide.RemoveAllListeners();

        _uiEvents = null;
    }
}
