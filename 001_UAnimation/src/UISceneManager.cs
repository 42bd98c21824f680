/*
 * Keeps a static registry of UIScene objects keyed by GameObject name and tracks one current
 * scene. The current getter fills the registry on first use by scanning every loaded UIScene,
 * inactive ones included, and picks one that is active; SetActiveScene and GetScene look scenes up
 * by the same name key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UISceneManager
{
    //------------------------------------------------------
    private static Dictionary<string, UIScene> _scenes = new Dictionary<string, UIScene>();
    private static UIScene _current;
    //-----------------------------------------------------
    public static UIScene current
    {
        get
        {
            if (_current == null)
            {
                var allscene = Resources.FindObjectsOfTypeAll<UIScene>();
                foreach (var scene in allscene)
                {
                    RegisterScene(scene);
                }
                // If several scenes are active in the hierarchy, the last one in the array wins;
                // if none is active, _current stays null and the scan repeats on the next read.
                for (int i = 0; i < allscene.Length; i++)
                {
                    if (allscene[i].gameObject.activeInHierarchy)
                    {
                        SetActiveScene(allscene[i].name);
                    }
                }

            }
            return _current;
        }
    }

    public static UIScene[] scenes
    {
        // Destroyed Unity objects compare equal to null, so their stale entries are left out.
        get { return _scenes.Values.Where((arg) => (arg != null)).ToArray(); }
    }

    public static void RegisterScene(UIScene scene)
    {
        Debug.Log("RegisterScene:" + scene.gameObject.name);
        if (_scenes.ContainsKey(scene.gameObject.name))
        {
            _scenes[scene.gameObject.name] = scene;
        }
        else
        {
            _scenes.Add(scene.gameObject.name, scene);
        }
    }

    public static void UnregisterScene(UIScene scene)
    {
        Debug.Log("UnRegisterScene:" + scene.gameObject.name);
        _scenes.Remove(scene.gameObject.name);
    }

    public static void SetActiveScene(string sceneName)
    {
        if (!_scenes.ContainsKey(sceneName))
        {
            throw new Exception("Unexist scene:" + sceneName + ",scenecount = " + _scenes.Count);
        }

        _current = _scenes[sceneName];
    }

    public static UIScene GetScene(string sceneName)
    {
        if (!_scenes.ContainsKey(sceneName))
        {
            return null;
        }
        return _scenes[sceneName];
    }
}
