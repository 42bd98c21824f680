/*
 * Keeps one group's navigation history as a list of entries, each holding a page URL and a visible
 * flag, with the last entry as the top. Jumps load the page through the owning UIScene, push an
 * entry and show the page; the PageMode decides what happens to the previous top. Back and
 * BackUntil pop entries, hide the popped pages and re-show the new top. Hide and Show touch only
 * the page objects, so a hidden group can later bring back exactly the entries flagged visible.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIPageGroup
{
    private UIScene _scene;
    private int _index;
    /// <summary>
    /// Only URLs and flags are kept here; page objects are always fetched from _scene by URL.
    /// </summary>
    private List<UIPageMeta> _pageStack = new List<UIPageMeta>();
    public UIPageGroup(UIScene uiScene, int index)
    {
        _scene = uiScene;
        _index = index;
    }
    public UIPageGroup(UIScene uiScene, int index, List<UIPageMeta> initPageStack)
    {
        _scene = uiScene;
        _index = index;
        // Copies the list, so pushes and pops on this group do not change the caller's list.
        _pageStack = new List<UIPageMeta>(initPageStack);
    }
    public bool debugOn { get; set; }
    public int index { get { return _index; } }
    /// <summary>
    /// Re-shows the visible entries from bottom to top and skips pages that are already active.
    /// </summary>
    internal void OnEnable()
    {
        foreach (var page in _pageStack)
        {
            if (page.visible)
            {
                var uiPage = _scene.EnsurePage(page.pageUrl);
                if (uiPage != null && !uiPage.isActive)
                {
                    uiPage.Show();
                }
            }
        }
    }
    private void LogFormat(string log, params object[] ps)
    {
        // At time 12.5, group 0 gets the prefix "12.5[UIPageGroup-0] ".
        string prefix = string.Format("{1}[UIPageGroup-{0}] ", this.index.ToString(), Time.time);
        Debug.LogFormat(prefix + log, ps);
    }
    /// <summary>
    /// Marks the top entry hidden but keeps it, so Back can restore it later. Returns false when
    /// there is no current page object.
    /// </summary>
    private bool HideCurrentPage()
    {
        bool hide = false;
        if (currentPage != null)
        {
            currentPage.Hide();
            hide = true;
            var top = _pageStack[_pageStack.Count - 1];
            top.visible = false;
            _pageStack[_pageStack.Count - 1] = top;
        }
        return hide;
    }
    /// <summary>
    /// Single hides the previous top and keeps its entry unless its page is not pushable. Replace
    /// hides the previous top and drops it. Additive leaves it shown beneath the new page. Example
    /// with a pushable A in [A]: Single to B gives [A(hidden), B], and Replace gives [B].
    /// </summary>
    private void Push(string pageURL, UIScene.PageMode mode)
    {
        string top = this.currentPageURL;//previous
        switch (mode)
        {
            case UIScene.PageMode.Single:
                HideCurrentPage();
                if (currentPage != null && !currentPage.pushable)
                {
                    Pop();
                }
                break;
            case UIScene.PageMode.Replace:
                if (HideCurrentPage())
                {
                    Pop();
                }
                break;
        }
        _pageStack.Add(new UIPageMeta()
        {
            pageUrl = pageURL,
            visible = true,
        });
        if (debugOn)
        {
            top = (top == null) ? "Empty" : top;
            LogFormat("{0} ==> {1} ,mode = {2} ", top, pageURL, mode);
        }
    }
    /// <summary>
    /// EnsurePage runs first, so a page that cannot be loaded throws before the history changes.
    /// </summary>
    public void ToPage(string pageURL, UIScene.PageMode mode)
    {
        var uiPage = _scene.EnsurePage(pageURL);
        this.Push(pageURL, mode);
        uiPage.Show();
    }
    /// <summary>
    /// Push and Show wait for the load, so the old top stays current until the load finishes.
    /// </summary>
    internal AsyncAction ToPageAsync(string pageURL, UIScene.PageMode mode)
    {
        var loadAction = _scene.LoadPageAsync(pageURL);
        loadAction.OnCompleted(()=>{
            this.Push(pageURL, mode);
            (loadAction.value as UIPage).Show();
        });
        return loadAction;
    }
    /// <summary>
    /// Does not hide the page; the callers do that. On an empty stack RemoveAt(-1) throws, so every
    /// caller checks for a non-empty stack first.
    /// </summary>
    private string Pop()
    {
        string oldTop = this.currentPageURL;
        var oldPage = _scene.GetPage(oldTop);
        _pageStack.RemoveAt(_pageStack.Count - 1);
        return oldTop;
    }
    public UIPage currentPage
    {
        get
        {
            string pageURL = this.currentPageURL;
            if (pageURL == null)
            {
                return null;
            }
            else
            {
                return this._scene.GetPage(pageURL);
            }
        }
    }
    public string currentPageURL
    {
        get
        {
            if (_pageStack.Count == 0)
                return null;
            return _pageStack[_pageStack.Count - 1].pageUrl;
        }
    }
    /// <summary>
    /// Returns true only while pages remain; false tells the scene that this group emptied.
    /// Example: [A(hidden), B] becomes [A] with A shown, and the call returns true.
    /// </summary>
    public bool Back()
    {
        if (this.isEmpty)
        {
            if (debugOn) Debug.LogWarning("[UIPageGroup] PageGroup is Empty");
            return false;
        }
        var top = currentPageURL;
        var currentPage = _scene.GetPage(top);
        this.Pop();
        string newTop = null;
        string newTopURL = this.currentPageURL;
        if (!this.isEmpty)
        {
            var newTopPage = _pageStack[_pageStack.Count - 1];
            newTopPage.visible = true;
            _pageStack[_pageStack.Count - 1] = newTopPage;
            newTop = currentPageURL;
        }
        if (currentPage != null)
        {
            currentPage.Hide();
        }
        if (newTopURL != null)
        {
            _scene.EnsurePage(newTopURL).Show();
        }
        if (debugOn)
        {
            newTop = (newTop == null) ? "Empty" : newTop;
            LogFormat("{0} ==> {1}", top, newTop);
        }
        return !this.isEmpty;
    }
    /// <summary>
    /// Returns true at once if pageName is already on top. Otherwise pages are hidden and popped
    /// until pageName is on top. If it never appears, the group ends empty and the call returns
    /// false.
    /// </summary>
    public bool BackUntil(string pageName)
    {
        if (this.isEmpty)
        {
            if (debugOn) Debug.LogWarning("[UIPageGroup] PageGroup is Empty");
            return false;
        }
        if (pageName == this.currentPageURL)
        {
            return true;
        }
        if (debugOn)
        {
            LogFormat("BackUntil ==> {0}", pageName);
        }

        string sufTop = this.currentPageURL;
        while (!this.isEmpty)
        {
            var current = this.currentPageURL;
            var curPage = _scene.GetPage(current);
            if (curPage != null)
            {
                curPage.Hide();
            }
            this.Pop();
            if (pageName == this.currentPageURL)
            {
                var page = _pageStack[_pageStack.Count - 1];
                page.visible = true;
                _pageStack[_pageStack.Count - 1] = page;
                _scene.EnsurePage(this.currentPageURL).Show();
                return true;
            }
        }
        return false;
    }
    public bool isEmpty { get { return _pageStack.Count == 0; } }
    /// <summary>
    /// Leaves the visible flags intact, which Show relies on.
    /// </summary>
    public void Hide()
    {
        for (int i = _pageStack.Count - 1; i >= 0; i--)
        {
            var page = _scene.GetPage(_pageStack[i].pageUrl);
            if (page != null)
            {
                page.Hide();
            }
        }
    }
    public void Show()
    {
        for (int i = 0; i < _pageStack.Count; i++)
        {
            var page = _pageStack[i];
            if (page.visible)
            {
                var uiPage = _scene.EnsurePage(page.pageUrl);
                uiPage.Show();
            }
        }
    }
    /// <summary>
    /// Negative indexes count from the top: with three pages, -1 reads index 2 and -3 reads index
    /// 0. Any other out-of-range value throws.
    /// </summary>
    public string GetPageName(int index)
    {
        if (index < 0)
            index = _pageStack.Count + index;
        return _pageStack[index].pageUrl;
    }
    public int IndexOfPage(string pageName)
    {
        for (int i = 0; i < Count; i++)
        {
            if (_pageStack[i].pageUrl == pageName)
                return i;
        }
        return -1;
    }
    public int LastIndexOfPage(string pageName)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (_pageStack[i].pageUrl == pageName)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Scans downward so that RemoveAt does not shift entries still to be checked. Every matching
    /// entry is removed.
    /// </summary>
    public void RemovePage(string pageName)
    {
        var page = _scene.GetPage(pageName);
        if (page != null)
        {
            page.Hide();
        }
        for (int i = _pageStack.Count - 1; i >= 0; i--)
        {
            if (_pageStack[i].pageUrl == pageName)
            {
                _pageStack.RemoveAt(i);
            }
        }
    }
    public int Count { get { return _pageStack.Count; } }
    /// <summary>
    /// Builds new entry objects, so later flag changes on either side stay separate.
    /// </summary>
    public List<UIPageMeta> ClonePageStack()
    {
        return this._pageStack.ConvertAll(page => new UIPageMeta() { pageUrl = page.pageUrl, visible = page.visible });
    }
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("[UIPageGroup - {0}] ", this.index);
        for (int i = 0; i < _pageStack.Count; i++)
        {
            sb.Append(_pageStack[i].pageUrl);
            if (i < _pageStack.Count - 1)
            {
                sb.Append("=>");
            }
        }
        return sb.ToString();
    }
}
