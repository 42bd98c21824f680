/*
 * A UniqueObject whose OnClone copies nothing. Its nested ComponentKeep stores a component type
 * name, a list of property names and a keep-all flag as serializable data.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropertyKeep : UniqueObject
{
    // 允许注入的属性
    [System.Serializable]
    public class ComponentKeep
    {
        public string componentType;
        public List<string> properties;
        public bool keepAll;
    }

    public override void OnClone(GameObject from, GameObject to)
    {

    }
}
