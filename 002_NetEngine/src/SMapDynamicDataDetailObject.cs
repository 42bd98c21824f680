/*
 * Holds a dynamic map object: its name, sprite path, category path and a list of named JSON
 * properties. Clone gives a new object with fresh arrays and fresh Property wrappers. The static
 * helpers read JSON arrays of three numbers as Vector3 values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SMapDynamicDataDetailObject:System.ICloneable
{
    public class Property:System.ICloneable
    {
        public string name;
        public LitJson.JsonData value;

        /// <summary>
        /// Only the wrapper is new: name and the JsonData reference are assigned as they are, so
        /// both copies point at the same value object.
        /// </summary>
        public object Clone()
        {
            return new Property {
                name = this.name,
                value = this.value
            };
        }
    }
    public Property[] properties;
    public string[] categoryPath;
    public string name;
    public string spritePath;
    
    public object Clone()
    {
        // categoryPath and properties must both be non-null, because their Length is read to size
        // the new arrays.
        SMapDynamicDataDetailObject sMapDynamicDataDetailObject = new SMapDynamicDataDetailObject();
        sMapDynamicDataDetailObject.categoryPath = new string[this.categoryPath.Length];
        categoryPath.CopyTo(sMapDynamicDataDetailObject.categoryPath, 0);
        sMapDynamicDataDetailObject.name = this.name;
        sMapDynamicDataDetailObject.properties = new Property[this.properties.Length];
        sMapDynamicDataDetailObject.spritePath = this.spritePath;
        for (int index = 0; index < this.properties.Length; ++index)
        {
            sMapDynamicDataDetailObject.properties[index] = (this.properties[index].Clone() as Property);
        }
        return sMapDynamicDataDetailObject;
    }

    /// <summary>
    /// Linear search that returns the first property with an equal name, or null when none matches
    /// or the array is empty.
    /// </summary>
    public Property PropertyWithName(string key)
    {
        foreach (var item in this.properties)
        {
            if (item.name == key)
            {
                return item;
            }
        }
        return null;
    }

    public static Vector3 PositionValue(LitJson.JsonData data)
    {
        try
        {
            // Each element must convert to double. A missing index or a value that won't cast is
            // logged, and Vector3.zero is returned in its place.
            return new Vector3((float)(double)data[0], (float)(double)data[1], (float)(double)data[2]);
        }
        catch (Exception er)
        {
            Debug.LogError(er);
        }
        return Vector3.zero;
    }
    public static Vector3[] SetValue(LitJson.JsonData data)
    {
        try
        {
            var param = new Vector3[data.Count];
            for (int i = 0; i < data.Count; ++i)
            {
                // PositionValue catches its own errors, so a bad element becomes Vector3.zero
                // instead of failing the whole array. For example, [[1,2,3],[4,5,6]] gives two
                // vectors.
                param[i] = PositionValue(data[i]);
            }
            return param;
        }
        catch (Exception er)
        {
            Debug.LogError(er);
        }
        return null;
    }
}
