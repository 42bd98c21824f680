/*
 * Keeps a static registry of named asset-bundle groups and passes asset loads on to
 * AssetBundleLoader. It also supplies a persistent MonoBehaviour for running coroutines. The group
 * registry is static and does not depend on whether the GameRes object exists. The object is found
 * or created lazily the first time a coroutine or loadMode needs it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization;
using Serialization;

public class GameRes : MonoBehaviour
{
    static GameRes _instance;


    [SerializeField]
    GameResLoadMode _loadMode;


    static Dictionary<string, CrossAssetBundleGroup> _resGroupMap = new Dictionary<string, CrossAssetBundleGroup>();


    /// <summary>
    /// The first call for a name creates and registers a group, and later calls return that same
    /// instance.
    /// </summary>
    public static CrossAssetBundleGroup GetOrCreateGroup(string groupName)
    {
        if(_resGroupMap.ContainsKey(groupName))
        {
            return _resGroupMap[groupName];
        }

        var group = new CrossAssetBundleGroup(groupName);
        _resGroupMap.Add(groupName, group);

        return group;
    }

    public static bool ContainsResGroup(string manifest)
    {
        return _resGroupMap.ContainsKey(manifest);
    }

    /// <summary>
    /// A name that is not registered is ignored. For a registered one the bundles are unloaded
    /// before the entry is removed, so the group can no longer be looked up.
    /// </summary>
    public static void UnloadResGroup(string manifest)
    {
        if(ContainsResGroup(manifest))
        {
            _resGroupMap[manifest].UnloadAllBundles();
            _resGroupMap.Remove(manifest);
        }
    }

    /// <summary>
    /// Unlike GetOrCreateGroup, this never creates a group and returns null for an unknown name.
    /// </summary>
    public static CrossAssetBundleGroup GetResGroup(string manifest)
    {
        if(ContainsResGroup(manifest))
        {
            return _resGroupMap[manifest];
        }
        return null;
    }

    public static UnityEngine.Object Load(string fullPath, Type type)
    {

        return AssetBundleLoader.LoadAsset_S(fullPath, type);
    }

    public static void LoadAsync(string fullPath, Type type, Action<UnityEngine.Object> onDone)
    {
        AssetBundleLoader.LoadAssetAsync_S(fullPath, type, onDone);
    }

    public static bool ContainsAsset(string fullPath)
    {
        return AssetBundleLoader.ContainsAsset_S(fullPath);
    }


    public static Coroutine RunCoroutine(IEnumerator it)
    {
        return Instance.StartCoroutine(it);
    }

    private static GameRes Instance
    {
        get
        {
            // A GameRes already placed in the scene is reused before a new "GameResManager" object
            // is made. Either way it is kept alive across scene loads.
            if (_instance == null)
            {

                _instance = GameObject.FindObjectOfType<GameRes>();

                if (_instance == null)
                {
                    _instance = new GameObject("GameResManager").AddComponent<GameRes>();
                }

                GameObject.DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Covers a GameRes placed in a scene and never reached through Instance, so it still
        // survives scene loads.
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public static GameResLoadMode loadMode
    {
        set
        {
            Instance._loadMode = value;
        }
    }

    public static GameResLoadMode actualLoadMode
    {
        get
        {
            return GameResLoadMode.Release;
        }
    }
}
