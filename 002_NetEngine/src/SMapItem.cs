/*
 * Asset describing a placeable map item: sprite, layer, baseline, collider polygon, tags and
 * walkability.
 */
using UnityEngine;

public class SMapItem : ScriptableObject {
    public string id;
    public Sprite sprite;
    public string spriteTag;
    public int layer;
    public float baseLandline;
    public Vector2[] colliderPolygon;
    public string[] tags;
    public bool isWalkable;
}
