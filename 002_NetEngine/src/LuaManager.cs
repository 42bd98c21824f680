using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SLua;
using UnityEngine;

/// <summary>
/// Owns the Lua state and the Lua plugins. The plugins come in the bundles of the "LuaPlugins"
/// manifest: a plugin is the bundle named after it, holding its sources as TextAssets under
/// "Assets/LuaPlugins/&lt;plugin&gt;/", one class per file. A plugin's files share one environment
/// whose missing names fall back to the globals, so a class is the variable its file defines under
/// the file's name, and a plugin starts at the function main of its file "main".
/// </summary>
public static class LuaManager
{
    public const string LuaPluginsManifest = "LuaPlugins";

    private const string PluginsFolder = "assets/luaplugins/";

    /// <summary>
    /// The plugin environments, kept on the Lua side: add records a plugin's source, use runs the
    /// file of a class once in its plugin's environment (false when there is none), find reads a
    /// variable there. Inside a plugin, UseFile(className) uses another file of the same plugin.
    /// </summary>
    private const string PluginEnvSource = @"
local envs, sources = {}, {}
local use
local function env(plugin)
    local e = envs[plugin]
    if e == nil then
        e = setmetatable({}, { __index = _G })
        e.UseFile = function(className) return use(plugin, className) end
        envs[plugin] = e
    end
    return e
end
use = function(plugin, className)
    local file = sources[plugin] and sources[plugin][string.lower(className)]
    if file == nil then
        return false
    end
    if not file.used then
        file.used = true
        assert(load(file.source, '@' .. file.path, 't', env(plugin)))()
    end
    return true
end
return {
    add = function(plugin, className, source, path)
        sources[plugin] = sources[plugin] or {}
        sources[plugin][className] = { source = source, path = path }
    end,
    use = use,
    find = function(plugin, name)
        return env(plugin)[name]
    end,
}";

    private static LuaSvr _svr;
    private static LuaTable _pluginEnv;

    /// <summary>
    /// The Lua state; null before Setup.
    /// </summary>
    public static LuaState L
    {
        get { return _svr != null ? _svr.luaState : null; }
    }

    /// <summary>
    /// The asset bundles of the LuaPlugins manifest.
    /// </summary>
    public static AssetBundleGroup bundleManager
    {
        get { return AssetBundleGroup.GetOrCreateManager(LuaPluginsManifest); }
    }

    private static CrossAssetBundleGroup pluginsGroup
    {
        get { return GameRes.GetOrCreateGroup(LuaPluginsManifest); }
    }

    /// <summary>
    /// Starts a new Lua state and registers every binder in it, reporting progress from 0 to 1.
    /// </summary>
    public static IEnumerator Setup(Action<float> onProgress)
    {
        var done = false;
        _svr = new LuaSvr();
        _svr.init(percent =>
        {
            if (onProgress != null)
            {
                onProgress(percent / 100f);
            }
        }, () => done = true);

        while (!done)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Points the plugins at the manifest URLs, version and bundle URLs given and answers whether
    /// something must be downloaded first: a manifest that is neither shipped nor cached, or a
    /// bundle of the manifest that is neither.
    /// </summary>
    public static IEnumerator CheckIfNeedDownload(string[] manifestUrls, int version, Dictionary<string, List<string>> resUrls, Action<bool> onChecked)
    {
        var group = pluginsGroup;
        UpdateURLs(group, manifestUrls, version, resUrls);

        if (group.shouldManifestDownload)
        {
            onChecked(true);
            yield break;
        }

        yield return group.ReloadManifestIfDirty();
        onChecked(group.shouldAssetBundlesDownload);
    }

    /// <summary>
    /// Loads the manifest and every plugin bundle. A null argument keeps what the plugins were
    /// pointed at before (at first the copies in StreamingAssets); variants, when given, are the
    /// preferred bundle variants. The request fails when the manifest cannot be loaded.
    /// </summary>
    public static AssetBundleGroup.Request LoadBundles(string[] manifestUrls, int? version, Dictionary<string, List<string>> resUrls, string[] variants = null)
    {
        var req = new AssetBundleGroup.Request();
        GameRes.RunCoroutine(_LoadBundles(req, manifestUrls, version, resUrls, variants));
        return req;
    }

    private static IEnumerator _LoadBundles(AssetBundleGroup.Request req, string[] manifestUrls, int? version, Dictionary<string, List<string>> resUrls, string[] variants)
    {
        var group = pluginsGroup;
        if (variants != null)
        {
            group.SetVariants(variants);
        }
        UpdateURLs(group, manifestUrls, version, resUrls);

        var manifestReq = group.ReloadManifestIfDirty();
        yield return manifestReq;
        if (!manifestReq.success)
        {
            req.NotifyDone(null, false);
            yield break;
        }

        var bundlesReq = group.LoadAllBundlesAsync();
        while (!bundlesReq.isDone)
        {
            req.progress = bundlesReq.progress;
            yield return null;
        }

        req.NotifyDone(null, bundlesReq.success);
    }

    private static void UpdateURLs(CrossAssetBundleGroup group, string[] manifestUrls, int? version, Dictionary<string, List<string>> resUrls)
    {
        if (manifestUrls != null)
        {
            group.UpdateURL(manifestUrls);
        }

        if (version != null)
        {
            group.UpdateVersion(version.Value);
        }

        if (resUrls != null)
        {
            foreach (var res in resUrls)
            {
                group.UpdateURL(res.Key, res.Value.ToArray());
            }
        }
    }

    /// <summary>
    /// Makes a fresh environment for the plugins and hands it the Lua sources of every loaded
    /// plugin bundle; nothing runs yet.
    /// </summary>
    public static void LoadPluginEnv()
    {
        _pluginEnv = (LuaTable) L.doString(PluginEnvSource, "LuaPluginEnv");
        var add = (LuaFunction) _pluginEnv["add"];

        foreach (var loader in bundleManager.GetAllBundleLoaders())
        {
            if (!loader.isLoaded)
            {
                continue;
            }

            foreach (var path in loader.GetAllAssetNames())
            {
                if (!path.StartsWith(PluginsFolder))
                {
                    continue;
                }

                var plugin = path.Substring(PluginsFolder.Length).Split('/')[0];
                var source = loader.LoadAsset<TextAsset>(path).text;
                add.call(plugin, Path.GetFileNameWithoutExtension(path), source, path);
            }
        }
    }

    /// <summary>
    /// Runs the plugin's file "main" and then its function main. Throws when the plugin has no
    /// main or its Lua raises an error.
    /// </summary>
    public static void LaunchPlugin(string name)
    {
        UseFile(name, "main");
        var main = FindLuaVar(name, "main") as LuaFunction;
        if (main == null)
        {
            throw new Exception("Can not find main of lua plugin " + name);
        }

        main.call();
    }

    /// <summary>
    /// "Assets/LuaPlugins/battle/ui/HeroView.lua" gives the plugin "battle" and the class
    /// "HeroView".
    /// </summary>
    public static void ExtractFullpath(string fullpath, out string plugin, out string className)
    {
        var parts = fullpath.Split('/');
        plugin = parts[2];
        className = Path.GetFileNameWithoutExtension(parts[parts.Length - 1]);
    }

    /// <summary>
    /// Runs the plugin's file of that class in the plugin's environment, once; later calls do
    /// nothing. A class without a file only logs a warning.
    /// </summary>
    public static void UseFile(string plugin, string className)
    {
        var found = (bool) ((LuaFunction) _pluginEnv["use"]).call(plugin.ToLower(), className);
        if (!found)
        {
            Debug.LogWarningFormat("Can not find lua file in plugin = {0},class = {1}", plugin, className);
        }
    }

    /// <summary>
    /// The value of the variable className in the plugin's environment, or null.
    /// </summary>
    public static object FindLuaVar(string plugin, string className)
    {
        return ((LuaFunction) _pluginEnv["find"]).call(plugin.ToLower(), className);
    }
}
