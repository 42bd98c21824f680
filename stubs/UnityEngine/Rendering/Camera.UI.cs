// Stand-in for the Camera members the UI code calls: culling mask, background colour, target
// texture, CopyFrom, and Render, which records what it would draw (the active objects on the culled
// layers and the target) instead of drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Camera
    {
        readonly List<GameObject> _rendered = new List<GameObject>();

        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }

        public void CopyFrom(Camera other)
        {
            cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
        }

        public void Render()
        {
            renderCount++;
            lastRenderTarget = targetTexture;
            _rendered.Clear();
            foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
                if (go.layer >= 0 && go.layer < 32 && (cullingMask & (1 << go.layer)) != 0) _rendered.Add(go);
        }

        /// <summary>How many times Render ran (the stand-in's record).</summary>
        public int renderCount { get; private set; }
        /// <summary>The target texture of the last Render (the stand-in's record).</summary>
        public RenderTexture lastRenderTarget { get; private set; }
        /// <summary>The active objects on the culled layers at the last Render (the stand-in's record).</summary>
        public IList<GameObject> lastRenderedObjects => _rendered.AsReadOnly();
    }
}
