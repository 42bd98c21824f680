using System.IO;
using UnityEngine;

/// <summary>
/// reference to object (file object or scene object) evenif it is readonly in release version
/// </summary>
[System.Serializable]
public class ObjectLightRef
{
    [SerializeField]
    string _guid;

    [SerializeField]
    Object _sceneObject;

    public Object sceneObject
    {
        get
        {
            return _sceneObject;
        }
    }

    /// <summary>
    /// An unknown guid yields an empty path, and so an empty name.
    /// </summary>
    public string fileNameWithoutExtension
    {
        get { return Path.GetFileNameWithoutExtension(assetPath); }
    }


    /// <summary>
    /// The path is resolved through AssetGuidCache, so it is found only once a cache holding the
    /// guid is enabled.
    /// </summary>
    public string assetPath
    {
        get
        {
            return AssetGuidCache.GuidToPath(_guid);
        }
    }

    /// <summary>
    /// The scene reference takes precedence; the guid path matters only when it is null.
    /// </summary>
    public bool isSceneObject
    {
        get { return _sceneObject != null; }
    }
}
