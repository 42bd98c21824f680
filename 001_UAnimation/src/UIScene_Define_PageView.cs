/*
 * Implements page navigation for the scene. Pages are children of the scene's transform, found by
 * URL, and missing ones are loaded from the dynamic page collections. Before Start, ToPage and
 * ToPageAsync only record the jump in the saved State. After Start they act through the top page
 * group, creating one if none exists, and then fire the global transition event. Back, BackUntil
 * and RemovePage unwind pages and pop groups that become empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour
{
    public string defaultUIPage = string.Empty;
    [SerializeField]
    private DynamicUIPageCollection[] _dynamicLoadPages = new DynamicUIPageCollection[0];
    private Stack<UIPageGroup> _pageGroupStack = new Stack<UIPageGroup>();
    /// <summary>
    /// Searches the collections in order and returns the first non-empty path. Null collections are
    /// logged and skipped. An unknown name yields string.Empty, which callers treat as not found.
    /// </summary>
    private string FindAssetPath(string name)
    {
        if (_dynamicLoadPages == null)
            throw new System.Exception("Dynamic Pages is null???");
        foreach (var collection in _dynamicLoadPages)
        {
            if (collection == null)
            {
                Debug.LogError("collection is null! Scene = " + SceneManager.GetActiveScene().name);
                continue;
            }
            var path = collection.FindAssetPath(name);
            if (string.IsNullOrEmpty(path))
                continue;
            else
                return path;
        }
        return string.Empty;
    }
    private bool ContainsPage(string pageURL)
    {
        return transform.Find(pageURL) != null;
    }
    /// <summary>
    /// Transform.Find treats the URL as a child path under the scene. Returns null when there is no
    /// such child or it has no UIPage.
    /// </summary>
    public UIPage GetPage(string pageURL)
    {
        var child = this.transform.Find(pageURL);
        if (child == null)
            return null;
        return child.GetComponent<UIPage>();
    }
    /// <summary>
    /// Throws when the page is neither a child nor registered in a collection, so
    /// UIPageGroup.ToPage fails before touching the history.
    /// </summary>
    public UIPage EnsurePage(string pageURL)
    {
        UIPage uiPage = GetPage(pageURL);
        if (uiPage == null)
        {
            string assetPath = FindAssetPath(pageURL);
            if (string.IsNullOrEmpty(assetPath))
                throw new System.Exception("Can not find dynamic Page named:" + pageURL + ",do you have registered in the scene:" + SceneJumpManager.current + "?,UIScene = " + this.name);
            uiPage = UIAssemblyCache.Load(assetPath) as UIPage;
            uiPage.transform.SetParent(this.transform, false);
            if (uiPage == null)
            {
                throw new System.Exception("Load page failed: " + pageURL);
            }
        }
        return uiPage;
        
    }
    /// <summary>
    /// An existing child completes the action at once. Otherwise the page is loaded under this
    /// transform and registered in the UI cache, and the action completes with it.
    /// </summary>
    internal AsyncAction LoadPageAsync(string pageURL)
    {
        UIPage page = GetPage(pageURL);
        AsyncAction action = new AsyncAction();
        if (page == null)
        {
            string assetPath = FindAssetPath(pageURL);
            if (string.IsNullOrEmpty(assetPath))
                throw new System.Exception("Can not find dynamic Page named:" + pageURL + ",do you have registered in the scene:" + SceneJumpManager.current + "?");
            var loadAction = UIAssemblyCache.LoadAsync(assetPath,this.transform);
            loadAction.OnCompleted(()=>
            {
                if (loadAction.value == null)
                {
                    throw new System.Exception("Load Page failed:" + pageURL);
                }
                EnsureUIAttach(loadAction.value as UIAssembly);
                action.Complete(loadAction.value);
            });
        }
        else
        {
            action.Complete(page);
        }
        return action;
    }
    private void ToPageGroupMeta(string pageName)
    {
        var state = GetStateSave(this.name);
        if(state == null)
        {
            state = new State();
            ReplaceStateSave(this.name, state);
        }
        state.PushGroup();
        state.Push(new UIPageMeta() { pageUrl = pageName, visible = true });
    }
    /// <summary>
    /// Mirrors the page modes on the saved State: Additive only pushes, Replace drops the top entry
    /// first, and Single marks the top hidden. A group is created first when the state has none.
    /// </summary>
    private void ToPageMeta(string pageUrl,PageMode mode)
    {
        var state = GetStateSave(this.name);
        if (state == null)
        {
            state = new State();
            ReplaceStateSave(this.name, state);
        }
        if(state.groupCount == 0)
        {
            state.PushGroup();
        }
        if(mode == PageMode.Additive)
        {
        }
        else if(mode == PageMode.Replace)
        {
            state.Pop();
        }
        else if(mode == PageMode.Single)
        {
            var top = state.currentPageMeta;
            if (top != null)
            {
                top.visible = false;
            }
        }
        state.Push(new UIPageMeta() { pageUrl = pageUrl, visible = true });
    }
    public void ToPage(string pageID)
    {
        ToPage(pageID, PageMode.Single);
    }
    public void ToPageAdditive(string pageID)
    {
        ToPage(pageID, PageMode.Additive);
    }
    public void ToPage(string pageURL,PageMode mode)
    {
        // Before Start there are no page objects to act on, so the jump is recorded and later
        // replayed by Start through RecoverPageStack.
        if (!_started)
        {
            ToPageMeta(pageURL, mode);
            return;
        }
        // Read before the jump so the event carries both the old and the new page; it is null when
        // nothing was shown.
        var fromPage = this.currentPageID;
        if (currentPageGroup != null)
        {
            currentPageGroup.ToPage(pageURL, mode);
        }
        else
        {
            ToPageGroup(pageURL);
        }
        InvokePageTransitionEvent(fromPage, pageURL);
    }
    public AsyncAction ToPageAsync(string pageURL, PageMode mode)
    {
        if (!_started)
        {
            ToPageMeta(pageURL, mode);
            return AsyncAction.CreateNone();
        }
        AsyncAction action = new AsyncAction();
        // Runs only after the previously queued async jump has completed.
        Action func = ()=>
        {
            string fromPage = this.currentPageID;
            _sceneEvent.InvokeEvent(EventType.BeginToPageAsync);
            AsyncAction taskAction = null;
            if (currentPageGroup != null)
            {
                taskAction = currentPageGroup.ToPageAsync(pageURL, mode);
            }
            else
            {
                taskAction = ToPageGroupAsync(pageURL);
            }
            taskAction.OnCompleted(() =>
            {
                // Listener errors are logged so that the action still completes and the next
                // queued jump is released.
                try
                {
                    _sceneEvent.InvokeEvent(EventType.EndToPageAsync);
                    InvokePageTransitionEvent(fromPage, this.currentPageID);
                }
                catch(Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    // Cleared only if no newer jump has replaced this one.
                    if (action == _asyncLoadPageTask)
                        _asyncLoadPageTask = null;
                    action.Complete(taskAction.value);
                }
            });
        };
        if (_asyncLoadPageTask != null)
        {
            _asyncLoadPageTask.OnCompleted(() => func());
        }
        else
        {
            func();
        }
        _asyncLoadPageTask = action;
        return action;
    }
    public UIPage currentPage
    {
        get
        {
            var topPageName = currentPageID;
            if (topPageName == null)
            {
                return null;
            }
            var curPage = GetPage(topPageName);
            if (curPage == null)
            {
                Debug.LogErrorFormat("Can not find child transform in scene {0} named {1}", this.name, topPageName);
            }
            return curPage;
        }
    }
    public string currentPageID
    {
        get
        {
            if (currentPageGroup == null)
            {
                return null;
            }
            return currentPageGroup.currentPageURL;
        }
    }
    /// <summary>
    /// When the group empties, it is popped and the group below is shown again; that group was
    /// hidden when the newer group was pushed. This counts as a successful Back. Example: groups
    /// [A] then [B]; Back from B leaves [A] with A shown and returns true.
    /// </summary>
    public bool Back()
    {
        var current = currentPageGroup;
        if (current == null)
            return false;
        var curPageID = this.currentPageID;
        bool result = current.Back();
        if (current.isEmpty)
        {
            //从pageGroup返回，直接返回上一个groupPageGroup，而不是返回上一层的Page
            _pageGroupStack.Pop();
            if (currentPageGroup != null)
            {
                currentPageGroup.Show();
                result = true;
            }
        }
        if (debugLogOn)
        {
            Debug.LogFormat("[{2}]{0} ==> {1}", curPageID, (currentPageGroup == null) ? "Null" : currentPageGroup.ToString(), Time.time);
        }
        // The event fires only when a page remains in the group or a lower group was shown.
        if (result)
        {
            InvokePageTransitionEvent(curPageID, this.currentPageID);
        }
        return result;
    }
    /// <summary>
    /// Returns true without an event if pageName is already current. Otherwise each group is
    /// unwound in turn, and only the matched page is shown. A group without pageName ends empty and
    /// is popped, and the search continues in the group below. If no group has pageName, every
    /// group is popped and the event reports a null target.
    /// </summary>
    public bool BackUntil(string pageName)
    {
        if (currentPageID == pageName)
        {
            return true;
        }
        string fromPage = this.currentPageID;
        while (currentPageGroup != null && !currentPageGroup.isEmpty)
        {
            if (currentPageGroup.BackUntil(pageName))
            {
                InvokePageTransitionEvent(fromPage, pageName);
                return true;
            }
            else
            {
                _pageGroupStack.Pop();
                continue;
            }
        }
        InvokePageTransitionEvent(fromPage, this.currentPageID);
        return false;
    }
    /// <summary>
    /// Removing the current page goes through Back, so an emptied group is popped. Any other page
    /// is hidden and removed from every group.
    /// </summary>
    public void RemovePage(string pageName)
    {
        if (pageName == currentPageID)
        {
            Back();
        }
        else
        {
            for (int i = 0; i < _pageGroupStack.Count; i++)
            {
                _pageGroupStack.ElementAt(i).RemovePage(pageName);
            }
        }
    }
}
