/*
 * Serializable map description read through JsonUtility: map size, background color, a shared
 * sprite path table and per-layer render units. SMapChunkData is the runtime bucket that chunk
 * division fills.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class SMapRenderUnit
{
    public string spriteID;
    /// <summary>
    /// Index into pathIndexes, used only when spriteID is empty.
    /// </summary>
    public int spriteIndex;
    public Vector2 position;
    public float depth;
    public Vector2 size = Vector2.one;
}

[Serializable]
public class SMapLayerData
{
    public int layer;
    public List<SMapRenderUnit> units = new List<SMapRenderUnit>();
}

[Serializable]
public class SMapRenderData
{
    public float mapWidth;
    public float mapHeight;
    public Color backgroundColor = Color.black;
    public List<string> pathIndexes = new List<string>();
    public List<SMapLayerData> layers = new List<SMapLayerData>();
}

public class SMapChunkData
{
    public Vector2 chunkPosition;
    public Vector2 chunkSize;
    public List<SMapRenderUnit> units = new List<SMapRenderUnit>();
}
