/*
 * Map components form a tree: each has an id, a position, a layer and child components, and items
 * and tiles extend it with their own ids and item data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SMapRawDataV2 : ScriptableObject 
{
    [Serializable]
    public class BaseMapComponent
    {
        public string id;
        public float x;
        public float y;
        public int layer;
        public BaseMapComponent[] items;
    }
    

    [Serializable]
    public class SRawItem: BaseMapComponent
    {
        public string itemId;
        public SMapItem itemData;
    }

    [Serializable]
    public class SRawTile: BaseMapComponent
    {
        public int tileId;
        public int coverId;
        public int[] edgeId;
        public SMapItem itemData;
    }


    /// <summary>
    /// Unity's serializer does not store Dictionary fields, so this holds only what code puts in at
    /// runtime.
    /// </summary>
    public Dictionary<string, BaseMapComponent> componentDic;


}
