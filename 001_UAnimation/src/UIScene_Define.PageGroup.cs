/*
 * Manages the scene's stack of page groups. ToPageGroup and ToPageGroupAsync hide the current
 * group and push a new one opened on a single page, and the lookups walk every group in stack
 * order. Async group changes are chained behind _asyncLoadPageTask, so they run one after another.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour
{
    /// <summary>
    /// Marks this scene active and re-shows the pages that the top group had visible.
    /// </summary>
    private void OnEnable()
    {
        UISceneManager.SetActiveScene(this.name);
        if (currentPageGroup != null)
        {
            currentPageGroup.OnEnable();
        }
    }
    private UIPageGroup currentPageGroup
    {
        get
        {
            if (_pageGroupStack.Count == 0)
            {
                return null;
            }
            return _pageGroupStack.Peek();
        }
    }
    /// <summary>
    /// Get Page By index, index == 0 top page
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public string GetPageName(int index)
    {
        // Stack enumeration starts at the newest group. With groups newest [C, D] and oldest [A,
        // B], indexes 0 to 3 give C, D, A, B. Negative indexes start from the oldest group's last
        // page: -1 gives B, -2 gives A, -3 gives D. Out-of-range indexes return null.
        if (index >= 0)
        {
            for (int i = 0; i < _pageGroupStack.Count; i++)
            {
                var group = _pageGroupStack.ElementAt(i);
                for (int j = 0; j < group.Count; j++)
                {
                    if (index == 0)
                        return group.GetPageName(j);
                    index--;
                }
            }
        }
        else
        {
            for (int i = _pageGroupStack.Count - 1; i >= 0; i--)
            {
                var group = _pageGroupStack.ElementAt(i);
                for (int j = group.Count - 1; j >= 0; j--)
                {
                    index++;
                    if (index == 0)
                        return group.GetPageName(j);
                }
            }
        }
        return null;
    }
    public void LastIndexOfPage(string pageName, out int groupIndex, out int pageIndex)
    {
        // groupIndex counts the newest group as 0, but the search starts at the oldest group and
        // stops at the first group that holds the page. Both outputs are -1 when no group has it.
        for (int i = _pageGroupStack.Count - 1; i >= 0; i--)
        {
            groupIndex = i;
            var group = _pageGroupStack.ElementAt(groupIndex);
            pageIndex = group.LastIndexOfPage(pageName);
            if (pageIndex >= 0)
                return;
        }
        groupIndex = -1;
        pageIndex = -1;
    }
    public void ToPageGroup(string pageName)
    {
        var fromGroup = currentPageGroup;
        if (fromGroup != null)
        {
            fromGroup.Hide();
        }
        // Its index is the number of groups below it.
        var toGroup = new UIPageGroup(this, _pageGroupStack.Count);
        toGroup.debugOn = this.debugLogOn;
        if (debugLogOn)
        {
            Debug.LogFormat("[UIScene][{0}] {1} ==> {2}", this.name, (fromGroup == null ? "Empty" : fromGroup.ToString()), toGroup.ToString());
        }
        _pageGroupStack.Push(toGroup);
        toGroup.ToPage(pageName,  PageMode.Additive);
    }
    public AsyncAction ToPageGroupAsync(string pageName)
    {
        // Before Start, the jump is only recorded in the saved State, which Start later restores.
        if (!_started)
        {
            this.ToPageGroupMeta(pageName);
            return AsyncAction.CreateNone();
        }
        AsyncAction resultAction = new AsyncAction(); ;
        Action func = () =>
        {
            string fromPage = this.currentPageID;
            var fromGroup = currentPageGroup;
            // This index matches what ToPageGroup would give for the same stack.
            var toGroup = new UIPageGroup(this, _pageGroupStack.Count);
            toGroup.debugOn = this.debugLogOn;
            if (debugLogOn)
            {
                Debug.LogFormat("[UIScene] {0} ==> {1}", (fromGroup == null ? "Empty" : fromGroup.ToString()), toGroup.ToString());
            }
            var action = toGroup.ToPageAsync(pageName, PageMode.Additive);
            action.OnCompleted(() =>
            {
                // The new group is pushed and the old one hidden only after the page has loaded,
                // so the old group stays on screen during the load.
                _pageGroupStack.Push(toGroup);
                if (fromGroup != null)
                    fromGroup.Hide();
                // Errors from transition listeners are logged so that resultAction still completes
                // and queued jumps still run.
                try
                {
                    InvokePageTransitionEvent(fromPage, this.currentPageID);
                }
                catch(Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    resultAction.Complete(action.value);
                }

                if (resultAction == _asyncLoadPageTask)
                    _asyncLoadPageTask = null;
            });
        };
        // Waits for the previous async jump to finish, so two group changes do not interleave.
        if (_asyncLoadPageTask != null)
        {
            _asyncLoadPageTask.OnCompleted(()=>func());
        }
        else
        {
            func();
        }
        _asyncLoadPageTask = resultAction;//ToPageGroup has unfinished task to wait
        return resultAction;
    }
}
