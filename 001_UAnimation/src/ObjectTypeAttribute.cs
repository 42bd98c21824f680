using System;
using UnityEngine;

/// <summary>
/// decide the object display style of inspector
/// </summary>
public class ObjectTypeAttribute : Attribute
{
    /// <summary>
    /// Marks a field with the object type the inspector should accept.
    /// </summary>
    private Type _type;
    /// <summary>
    /// When true, scene instances are accepted as well as asset files.
    /// </summary>
    private bool _includeSceneObject = true; //can include instanced object form scene 

    public ObjectTypeAttribute(Type type, bool includeSceneObject = true) 
    {
         _type = type;
        _includeSceneObject = includeSceneObject;
    }

    public bool includeSceneObject
    {
        get { return _includeSceneObject; }
    }

    public Type type
    {
        get { return _type; }
    }
}
