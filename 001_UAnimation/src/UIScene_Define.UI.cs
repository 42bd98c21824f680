/*
 * Registers non-page UI assemblies by name in the scene's _uiCache and shows or hides them by
 * name. When a name is not cached yet, the asset is loaded from the dynamic page collections.
 * Listeners learn of attached UI through the static onUIAttached callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class UIScene : MonoBehaviour
{
    private void NotifyUIAttached(UIAssembly ui)
    {
        if (onUIAttached != null)
        {
            onUIAttached(this.name, ui);
        }
    }
    public static Action<string, UIAssembly> onUIAttached;
    public bool ContainsUI(string name)
    {
        return _uiCache.ContainsKey(name);
    }
    /// <summary>
    /// Notifies only after Start, because Start notifies every UI already in the cache and
    /// notifying here too would report it twice. A UI whose name is already cached is reparented
    /// but not re-registered.
    /// </summary>
    public void AddUI(UIAssembly ui)
    {
        if (ui.attachedScene != this)
        {
            ui.transform.SetParent(this.transform, false);
        }
        if (!ContainsUI(ui.name))
        {
            _uiCache.Set(ui.name, ui);
            if (_started)
            {
                NotifyUIAttached(ui);
            }
            else
            {
            }
        }
    }
    //保证UI显示
    private void EnsureUIAttach(UIAssembly ui)
    {
        //移动到本场景
        var attachedScene = ui.attachedScene;
        // Besides reparenting, this hands the entry over through the old scene's
        // MoveToAnotherCache; the check below then registers it here if it is still missing.
        if (attachedScene != this)
        {
            ui.transform.SetParent(this.transform, false);
            if (attachedScene != null)
            {
                attachedScene._uiCache.MoveToAnotherCache(ui.name, _uiCache);
            }
        }
        if (!_uiCache.ContainsKey(ui.name))
        {
            _uiCache.Set(ui.name, ui);
        }
    }
    public UIAssembly FindUIByName(string name)
    {
        var ui = _uiCache.Get(name);
        if (ui == null)
        {
            Debug.LogError("find ui failed by name :" + name + ",current scene is " + UISceneManager.current.name);
            return null;
        }
        return ui;
    }
    /// <summary>
    /// Loads and attaches the assembly on first use, then shows it with op. An unknown name only
    /// logs an error.
    /// </summary>
    public void ShowUIAssembly(string name,UIShowOpition op)
    {
        if (!ContainsUI(name))
        {
            string assetPath = FindAssetPath(name);
            if (string.IsNullOrEmpty(assetPath))
            {
                Debug.LogError("Can not find dynamic page path by name = " + name);
                return;
            }
            var ui = UIAssemblyCache.Load(assetPath);
            EnsureUIAttach(ui);
        }
        var target = FindUIByName(name);
        if(target == null)
        {
            Debug.LogError("can not find ui assembly :" + name);
            return;
        }
        target.Show(0, op);
    }
    public void ShowUIAssembly(string name)
    {
        ShowUIAssembly(name, UIShowOpition.Top);
    }
    /// <summary>
    /// Does nothing for names that are not in the cache; it never loads anything.
    /// </summary>
    public void HideUIAssembly(string name)
    {
        if (ContainsUI(name))
        {
            var target = FindUIByName(name);
            if (target == null)
            {
                Debug.LogError("can not find ui assembly :" + name);
                return;
            }
            target.Hide();
        }
        else
        {
            return;
        }
    }
}
