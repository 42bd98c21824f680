/*
 * Maps asset GUIDs to Lua script paths using a JSON dictionary loaded on first lookup from the
 * "refcache" bundle; an unknown GUID throws KeyNotFoundException.
 */
using System.Collections.Generic;
using LuaFramework;
using UnityEngine;
 
public class LuaReferenceCache
{
    private static Dictionary<string, string> _dict;

    private static Dictionary<string, string> dict
    {
        get
        {
            if (_dict == null)
            {
                var textAsset = LuaManager.bundleManager.GetBundleLoader("refcache").LoadAsset<TextAsset>("Assets/refCache.json");
                _dict = LuaFramework.LitJson.JsonMapper.ToObject<Dictionary<string,string>>(textAsset.text);
            }
            return _dict;
        }
    }

    public static string GUIDToPath(string guid)
    {
        return dict[guid];
    }
}
