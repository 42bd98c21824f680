// Stand-in for UnityEngine.Canvas, CanvasRenderer and RectTransformUtility. A root screen-space canvas
// keeps its RectTransform at screen size (divided by its scale factor) with world units equal to
// screen pixels; willRenderCanvases runs once a frame after LateUpdate. The CanvasRenderer keeps
// what it was given (mesh, vertices, materials, colour); nothing is drawn. Cameras are not projected:
// a screen point maps to the world point with the same x and y for every canvas.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;

        static Canvas() { PlayerLoop.onLateFrame += SendWillRenderCanvases; }

        float _scaleFactor = 1f;

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;

        Canvas parentCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    foreach (var c in t.GetComponents<Canvas>())
                        if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public bool isRootCanvas => parentCanvas == null;

        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var p = parentCanvas; p != null; p = p.parentCanvas) root = p;
                return root;
            }
        }

        /// <summary>Set on a root canvas (by CanvasScaler); nested canvases report their root's.</summary>
        public float scaleFactor
        {
            get => isRootCanvas ? _scaleFactor : rootCanvas.scaleFactor;
            set
            {
                if (!isRootCanvas || value <= 0f) return;
                _scaleFactor = value;
                Drive();
            }
        }

        static void SendWillRenderCanvases()
        {
            foreach (var c in Object.FindObjectsOfType<Canvas>()) c.Drive();
            willRenderCanvases?.Invoke();
        }

        internal override void OnEnableMessage() { Drive(); }

        /// <summary>Sizes a root screen-space canvas to the screen, centred on it.</summary>
        void Drive()
        {
            if (!isActiveAndEnabled || renderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            var rt = (RectTransform)transform;
            var size = new Vector2(Screen.width, Screen.height) / _scaleFactor;
            if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
            if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            var scale = new Vector3(_scaleFactor, _scaleFactor, _scaleFactor);
            if (rt.localScale != scale) rt.localScale = scale;
            var pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            if (rt.position != pos) rt.position = pos;
        }
    }

    public sealed partial class CanvasRenderer : Component
    {
        Color _color = Color.white;
        readonly List<Material> _materials = new List<Material>();
        readonly List<UIVertex> _vertices = new List<UIVertex>();
        readonly List<int> _indices = new List<int>();

        public bool cull { get; set; }

        public int materialCount
        {
            get => _materials.Count;
            set
            {
                while (_materials.Count < value) _materials.Add(null);
                if (_materials.Count > value) _materials.RemoveRange(value, _materials.Count - value);
            }
        }

        public void SetColor(Color color) { _color = color; }
        public Color GetColor() { return _color; }

        public void SetMaterial(Material material, int index)
        {
            if (index >= materialCount) materialCount = index + 1;
            _materials[index] = material;
        }

        public Material GetMaterial() { return GetMaterial(0); }
        public Material GetMaterial(int index) { return index >= 0 && index < _materials.Count ? _materials[index] : null; }

        public void SetTexture(Texture texture) { this.texture = texture; }
        public void SetMesh(Mesh mesh) { this.mesh = mesh; }

        public void Clear()
        {
            mesh = null;
            _vertices.Clear();
            _indices.Clear();
        }

        /// <summary>The mesh last given to SetMesh (the stand-in's record).</summary>
        public Mesh mesh { get; private set; }
        /// <summary>The texture last given to SetTexture (the stand-in's record).</summary>
        public Texture texture { get; private set; }
        /// <summary>The vertices of the Graphic's last rebuilt mesh (the stand-in's record).</summary>
        public IList<UIVertex> vertices => _vertices.AsReadOnly();
        /// <summary>The triangle indices of the Graphic's last rebuilt mesh (the stand-in's record).</summary>
        public IList<int> indices => _indices.AsReadOnly();

        internal void SetGeometry(VertexHelper vh)
        {
            mesh = null;
            _vertices.Clear();
            _vertices.AddRange(vh.vertices);
            _indices.Clear();
            _indices.AddRange(vh.indices);
        }
    }

    public static partial class RectTransformUtility
    {
        /// <summary>Where the ray through <paramref name="screenPoint"/> (along +z) meets the rect's plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            float t = Vector3.Dot(rect.position - origin, normal) / denom;
            worldPoint = origin + Vector3.forward * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
        }
    }
}
