/*
 * Saves and restores the scene's navigation as plain data. State holds one list of page entries
 * per group, oldest group first. CopyState and RestoreToState convert between it and the live
 * group stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour {
    public class State
    {
        List<List<UIPageMeta>> _stacks = new List<List<UIPageMeta>>();
        List<UIPageMeta> currentGroup
        {
            get
            {
                if (_stacks.Count == 0)
                {
                    return null;
                }
                return _stacks[_stacks.Count - 1];
            }
        }
        public State PushGroup()
        {
            _stacks.Add(new List<UIPageMeta>());
            return this;
        }
        /// <summary>
        /// Needs at least one group: with none, currentGroup is null and Add throws, which is why
        /// callers run PushGroup first.
        /// </summary>
        public State Push(UIPageMeta pageMeta)
        {
            currentGroup.Add(pageMeta);
            return this;
        }
        public UIPageMeta currentPageMeta
        {
            get
            {
                if (currentGroup == null || currentGroup.Count == 0)
                {
                    return null;
                }
                return currentGroup.Last();
            }
        }
        /// <summary>
        /// Removes the top entry of the newest group and does nothing when there is none.
        /// </summary>
        public void Pop()
        {
            if (currentGroup == null || currentGroup.Count == 0)
            {
                return;
            }
            currentGroup.RemoveAt(currentGroup.Count - 1);
        }
        public int groupCount { get { return _stacks.Count; } }
        internal List<UIPageMeta> GetGroup(int index)
        {
            return _stacks[index];
        }
    }
    private void SaveSceneState()
    {
        ReplaceStateSave(this.name, this.CopyState());
    }
    /// <summary>
    /// ToList yields the newest group first, so walking the list backwards stores the oldest group
    /// at index 0. Entries are cloned so the saved state does not change along with the live
    /// groups.
    /// </summary>
    public State CopyState()
    {
        var state = new State();
        var list = _pageGroupStack.ToList();
        for(int i = list.Count - 1; i >= 0; i--)
        {
            var group = list[i];
            state.PushGroup();
            var stack = group.ClonePageStack();
            for (int j = 0; j < stack.Count; j++)
            {
                state.Push(stack[j]);
            }
        }
        return state;
    }
    public void RestoreToState(State state)
    {
        var fromPage = currentPageID;
        if (currentPageGroup != null)
        {
            //隐藏掉所有内容组
            currentPageGroup.Hide();
        }
        //清空内容组
        _pageGroupStack.Clear();
        // Pushing from index 0 upward leaves the last saved group on top, and only that group is
        // shown. Each group copies its list from the state.
        for (int i = 0; i < state.groupCount; i++)
        {
            var group = new UIPageGroup(this, i, state.GetGroup(i));
            _pageGroupStack.Push(group);
        }
        if (currentPageGroup != null)
        {
            currentPageGroup.Show();
        }
        Debug.LogFormat("[UIScene] RestoreToState," + this.name);
        InvokePageTransitionEvent(fromPage, this.currentPageID);
    }
    private bool RecoverPageStack()
    {
        // Removing the saved state means it is restored only once.
        var state = RemoveStateSave(this.name);
        if (state == null)
        {
            return false;
        }
        RestoreToState(state);
        return true;
    }
}
