/*
 * Keeps guid-to-path pairs in a ScriptableObject asset and publishes them into one static lookup
 * shared by every loaded cache. Pairs given to Add live in an instance dictionary. They are copied
 * to the serialized list before Unity saves the asset, and rebuilt into the dictionary after it
 * loads. When an instance is enabled, its serialized list is merged into the static map, which is
 * the only map Contains and the path lookups read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// cache two-way mapping of guid and path, both for Editor and runtime use
/// </summary>
public class AssetGuidCache : ScriptableObject, ISerializationCallbackReceiver
{
    public const string BuiltinName = "guidCache";

    [System.Serializable]
    private class Pair
    {
        public string guid;
        public string path;
    }

    //for runtime serialize 
    [SerializeField]
    List<Pair> _caches = new List<Pair>();

    /// <summary>
    /// Per-asset working map; it reaches the static map only through the serialized list, at the
    /// next OnEnable.
    /// </summary>
    Dictionary<string, string> _cacheMap = new Dictionary<string, string>();
    /// <summary>
    /// Shared by all instances; a cache enabled later overwrites the path an earlier cache stored
    /// for the same guid.
    /// </summary>
    static Dictionary<string, string> _globalCacheMap = new Dictionary<string, string>();

    public static bool forceRuntimeMode = false;

    public static bool Contains(string guid)
    {
        return _globalCacheMap.ContainsKey(guid);
    }

    static void Remove(string guid)
    {
        _globalCacheMap.Remove(guid);
    }

    /// <summary>
    /// return path,use ""  if can not find path associated with guid specified
    /// </summary>
    public static string GuidToPathRuntime(string guid)
    {
        string path = string.Empty;

        // On a miss it logs an error and returns an empty string, so callers cannot tell a missing
        // guid from a stored empty path.
        if (_globalCacheMap.TryGetValue(guid, out path))
        {
            return path;
        }

        Debug.LogError("Can not get path from guid = " + guid);
        return string.Empty;
    }

    /// <summary>
    /// return path,use ""  if can not find path associated with guid specified
    /// </summary>
    public static string GuidToPath(string guid)
    {
        return GuidToPathRuntime(guid);
    }


    void OnEnable()
    {
        Debug.Log("[AssetGUIDCache] Enable " + name);

        for (int i = 0; i < _caches.Count; i++)
        {
            Pair pair = _caches[i];

            if (_globalCacheMap.ContainsKey(pair.guid))
            {
                _globalCacheMap[pair.guid] = pair.path;
            }
            else
            {
                _globalCacheMap.Add(pair.guid, pair.path);
            }
        }
    }

    public void Add(string guid, string path)
    {
        // Dictionary.Add throws on a guid already present in this cache.
        _cacheMap.Add(guid, path);
    }

    public void OnBeforeSerialize()
    {
        _caches.Clear();

        foreach (string key in _cacheMap.Keys)
        {
            Pair pair = new Pair();
            pair.guid = key;
            pair.path = _cacheMap[key];
            _caches.Add(pair);
        }
    }

    public void OnAfterDeserialize()
    {
        _cacheMap.Clear();

        for (int i = 0; i < _caches.Count; i++)
        {
            // A duplicate guid in the saved list makes this Add throw.
            _cacheMap.Add(_caches[i].guid, _caches[i].path);
        }
    }
}
