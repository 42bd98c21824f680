/*
 * Holds the UIScene members shared by every scene. These are a static store of saved navigation
 * states, keyed by scene name, which outlives the scene objects, and the global page-transition
 * event fired after each navigation.
 */
using System;
using System.Collections.Generic;
using CynoVik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(UISceneEventDispatcher))]
public partial class UIScene : MonoBehaviour
{
    /// <summary>
    /// Keyed by scene name, so scenes with the same name share one saved state.
    /// </summary>
    private static Dictionary<string, State> _sceneStateCache = new Dictionary<string, State>();
    public static Action<PageTransitionEventArgs> onGlobalPageTransition;
    public class PageTransitionEventArgs
    {
        string _fromPage;
        string _toPage;
        public PageTransitionEventArgs(string fromPage, string toPage)
        {
            _fromPage = fromPage;
            _toPage = toPage;
        }
        public string fromPage
        {
            get { return _fromPage; }
        }
        public string toPage
        {
            get { return _toPage; }
        }
    }
    /// <summary>
    /// Does nothing when there are no subscribers. Exceptions from subscribers reach the caller;
    /// the async navigation paths catch and log them.
    /// </summary>
    internal static void InvokePageTransitionEvent(string fromPage, string toPage)
    {
        if (onGlobalPageTransition == null)
            return;
        PageTransitionEventArgs args = new PageTransitionEventArgs(fromPage, toPage);
        onGlobalPageTransition(args);
    }
    public static void ReplaceStateSave(string sceneName, State state)
    {
        if (_sceneStateCache.ContainsKey(sceneName))
        {
            _sceneStateCache[sceneName] = state;
        }
        else
        {
            _sceneStateCache.Add(sceneName, state);
        }
    }
    public static bool HasStateSave(string sceneName)
    {
        return _sceneStateCache.ContainsKey(sceneName);
    }
    /// <summary>
    /// Returns the saved state and removes it, so it can be used only once. Returns null if none
    /// was saved.
    /// </summary>
    public static State RemoveStateSave(string sceneName)
    {
        if (!HasStateSave(sceneName))
        {
            return null;
        }
        var state = _sceneStateCache[sceneName];
        _sceneStateCache.Remove(sceneName);
        return state;
    }
    public static void ClearStateSave()
    {
        _sceneStateCache.Clear();
    }
    public static State GetStateSave(string sceneName)
    {
        if (!HasStateSave(sceneName))
        {
            return null;
        }
        return _sceneStateCache[sceneName];
    }
    /// <summary>
    /// Groups copy this flag when ToPageGroup or ToPageGroupAsync create them, so later changes do
    /// not reach existing groups.
    /// </summary>
    public bool debugLogOn
    {
        get { return _debugLogOn; }
        set { _debugLogOn = value; }
    }
}
