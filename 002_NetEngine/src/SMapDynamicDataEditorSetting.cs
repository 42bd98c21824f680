/*
 * Asset listing component names for each object name. SettingWithName returns the first entry
 * whose name equals the argument, or null; an entry with a null name throws.
 */
using System;
using UnityEngine;

public class SMapDynamicDataEditorSetting : ScriptableObject
{
    [Serializable][SerializeField]
    public class ObjectSetting
    {
        public string name;
        public string[] components;
    }
    public ObjectSetting[] objectSettings;
    public ObjectSetting SettingWithName(string name)
    {
        foreach (var item in this.objectSettings)
        {
            if (item.name.Equals(name))
            {
                return item;
            }
        }
        return null;
    }
}
