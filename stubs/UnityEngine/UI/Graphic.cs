// Stand-in for UnityEngine.UI's Graphic family (UIBehaviour, Graphic, MaskableGraphic),
// UnityEngine.CanvasGroup and the canvas update registry: once a frame after LateUpdate (and on
// Canvas.ForceUpdateCanvases) dirty layouts are rebuilt, then dirty graphics fill their mesh through
// OnPopulateMesh and every IMeshModifier on the object. The mesh is kept on the CanvasRenderer as
// vertex and index lists; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnCanvasGroupChanged() { }
        public bool IsDestroyed() { return this == null; }
    }
}

namespace UnityEngine
{
    public sealed partial class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        float _alpha = 1f;
        bool _interactable = true, _blocksRaycasts = true, _ignoreParentGroups;

        public float alpha { get => _alpha; set { _alpha = value; Changed(); } }
        public bool interactable { get => _interactable; set { _interactable = value; Changed(); } }
        public bool blocksRaycasts { get => _blocksRaycasts; set { _blocksRaycasts = value; Changed(); } }
        public bool ignoreParentGroups { get => _ignoreParentGroups; set { _ignoreParentGroups = value; Changed(); } }

        /// <summary>Unity tells the object and its children that a group above them changed.</summary>
        void Changed() { if (gameObject != null) Messages.SendTree(transform, "OnCanvasGroupChanged"); }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }

        /// <summary>Whether the groups above <paramref name="t"/> let it be interacted with.</summary>
        internal static bool GroupsAllowInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    /// <summary>
    /// Queues of elements whose layout or graphic must be rebuilt; <see cref="Canvas.willRenderCanvases"/>
    /// runs them once a frame after LateUpdate: layouts (parents first), then graphics.
    /// </summary>
    public class CanvasUpdateRegistry
    {
        static readonly List<ICanvasElement> s_Layout = new List<ICanvasElement>();
        static readonly List<ICanvasElement> s_Graphic = new List<ICanvasElement>();
        static bool s_PerformingLayout, s_PerformingGraphic;

        static CanvasUpdateRegistry()
        {
            Canvas.willRenderCanvases += PerformUpdate;
            PlayerLoop.onReset += () => { s_Layout.Clear(); s_Graphic.Clear(); s_PerformingLayout = s_PerformingGraphic = false; };
        }

        public static CanvasUpdateRegistry instance { get; } = new CanvasUpdateRegistry();

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { TryRegisterCanvasElementForLayoutRebuild(element); }
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (element == null || s_Layout.Contains(element)) return false;
            s_Layout.Add(element);
            return true;
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { TryRegisterCanvasElementForGraphicRebuild(element); }
        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            if (element == null) return false;
            if (s_PerformingGraphic)
            {
                Debug.LogError(string.Format("Trying to add {0} for graphic rebuild while we are already inside a graphic rebuild loop. This is not supported.", element));
                return false;
            }
            if (s_Graphic.Contains(element)) return false;
            s_Graphic.Add(element);
            return true;
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            // During a rebuild the element silently stays queued here, where Unity logs an error;
            // Unity also calls LayoutComplete and GraphicUpdateComplete on removal, which this
            // stub does not.
            if (!s_PerformingLayout) s_Layout.Remove(element);
            if (!s_PerformingGraphic) s_Graphic.Remove(element);
        }

        public static bool IsRebuildingLayout() { return s_PerformingLayout; }
        public static bool IsRebuildingGraphics() { return s_PerformingGraphic; }

        static bool Alive(ICanvasElement e) { return e != null && !e.IsDestroyed(); }

        static int ParentCount(Transform t)
        {
            int n = 0;
            for (t = t?.parent; t != null; t = t.parent) n++;
            return n;
        }

        static void PerformUpdate()
        {
            s_PerformingLayout = true;
            s_Layout.RemoveAll(e => !Alive(e));
            s_Layout.Sort((a, b) => ParentCount(a.transform).CompareTo(ParentCount(b.transform)));
            for (int stage = (int)CanvasUpdate.Prelayout; stage <= (int)CanvasUpdate.PostLayout; stage++)
                for (int i = 0; i < s_Layout.Count; i++)
                    if (Alive(s_Layout[i])) Rebuild(s_Layout[i], (CanvasUpdate)stage);
            foreach (var e in s_Layout) if (Alive(e)) e.LayoutComplete();
            s_Layout.Clear();
            s_PerformingLayout = false;

            s_PerformingGraphic = true;
            var graphics = s_Graphic.ToArray();
            for (int stage = (int)CanvasUpdate.PreRender; stage < (int)CanvasUpdate.MaxUpdateValue; stage++)
                foreach (var e in graphics)
                    if (Alive(e)) Rebuild(e, (CanvasUpdate)stage);
            foreach (var e in graphics) if (Alive(e)) e.GraphicUpdateComplete();
            s_Graphic.Clear();
            s_PerformingGraphic = false;
        }

        static void Rebuild(ICanvasElement e, CanvasUpdate stage)
        {
            try { e.Rebuild(stage); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract partial class Graphic : UIBehaviour, ICanvasElement
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        bool m_VertsDirty, m_MaterialDirty;
        RectTransform m_RectTransform;
        CanvasRenderer m_CanvasRenderer;
        UnityAction m_OnDirtyLayoutCallback, m_OnDirtyVertsCallback;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>The material after every IMaterialModifier on the object has had its turn.</summary>
        public virtual Material materialForRendering
        {
            get
            {
                var current = material;
                foreach (var m in GetComponents<IMaterialModifier>()) current = m.GetModifiedMaterial(current);
                return current;
            }
        }

        /// <summary>
        /// Null here; Unity's base Graphic returns the built-in white texture.
        /// </summary>
        public virtual Texture mainTexture => null;

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }

        /// <summary>The nearest enabled Canvas above (or on) this object.</summary>
        public Canvas canvas
        {
            get
            {
                foreach (var c in GetComponentsInParent<Canvas>())
                    if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            m_OnDirtyLayoutCallback?.Invoke();
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            m_OnDirtyVertsCallback?.Invoke();
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            if (canvasRenderer != null) canvasRenderer.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if (!gameObject.activeInHierarchy) return;
            SetVerticesDirty();
            if (!CanvasUpdateRegistry.IsRebuildingLayout()) SetLayoutDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            if (!IsActive()) return;
            SetAllDirty();
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (canvasRenderer == null || canvasRenderer.cull) return;
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive()) return;
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        /// <summary>Fills the mesh through OnPopulateMesh, then lets each IMeshModifier on the object change it.</summary>
        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            Rect r = rectTransform.rect;
            if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh);
            else vh.Clear();
            foreach (var modifier in GetComponents<IMeshModifier>()) modifier.ModifyMesh(vh);
            canvasRenderer.SetGeometry(vh);
        }

        /// <summary>One quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
        protected virtual void OnPopulateMesh(Mesh m) { }

        [System.Obsolete("Use OnPopulateMesh instead.", false)]
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }

        /// <summary>
        /// Always the raw rect in this stub; Unity snaps it to whole pixels on a pixel-perfect
        /// screen-space canvas with a non-zero scale factor.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        /// <summary>Whether the filters on the way up (CanvasGroups, masks) let a ray at <paramref name="sp"/> hit this graphic.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var c in t.GetComponents<Component>())
                {
                    if (c is Canvas cv && cv.overrideSorting) stop = true;
                    if (!(c is ICanvasRaycastFilter filter)) continue;
                    if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                    if (c is CanvasGroup group)
                    {
                        if (ignoreParentGroups) continue;
                        if (group.ignoreParentGroups) ignoreParentGroups = true;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>Sets the renderer's tint at once (the stand-in does not animate it).</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (canvasRenderer == null) return;
            if (!useAlpha) targetColor.a = canvasRenderer.GetColor().a;
            canvasRenderer.SetColor(targetColor);
        }
    }

    public abstract partial class MaskableGraphic : Graphic, IMaterialModifier
    {
        /// <summary>No mask is modelled, so the material passes through.</summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
    }
}
