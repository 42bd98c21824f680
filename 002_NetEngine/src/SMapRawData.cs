/*
 * Serialized map asset: placed items, common objects, triggers, raw block bytes and a
 * width-by-height grid of scale blocks, plus the background color and group name.
 */
using System;
using UnityEngine;

public class SMapRawData : ScriptableObject {

    [Serializable]
    public class SRawItem {
        public string id;
        public string itemId;
        public float x;
        public float y;
        public float scaleX;
        public float scaleY;
        public float scaleZ;
        public int layer;
        public float height;
        public float baseLandline;
        public Vector2[] colliderPolygon;
        public Vector2 size;
        public bool walkable;
    }

    [Serializable]
    public class STrigger {
        public string name;
        public Vector2 position;
        public Vector2[] points;
    }

    [Serializable]
    public class SRawScaleBlock {
        public float height;
        public float[] detialHeights;
        public string topBlockId;
        public bool unWalkable;
      
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            var target = obj as SRawScaleBlock;

            // detialHeights is not compared. A null topBlockId on the argument always fails, so
            // two blocks whose ids are both null are unequal.
            if (target.height != this.height || target.topBlockId == null || this.topBlockId != target.topBlockId || target.unWalkable != this.unWalkable)
            {
                return false;
            }
            
            return true;
        }

        public bool isEmpty {
            get {
                return string.IsNullOrEmpty(topBlockId);
            }
        }
    }

    public Color backgroundColor = Color.black;
    public SRawItem[] items;
    public STrigger[] triggers;
    public byte[] blocks;
    public SRawScaleBlock[] scaleBlocks;
    public int width;
    public int height;
    public string groupName;
    public SRawItem[] commonObjects;

    /// <summary>
    /// Row-major grid with no bounds check. With width 10, (3, 2) reads index 2 * 10 + 3 = 23; an
    /// index past the array throws.
    /// </summary>
    public SRawScaleBlock GetBlockData (int x, int y) {
        return scaleBlocks[(((y * width)) + x)];
    }
}
