// Stand-in for UnityEngine.UI.Image and RawImage: their state and the quads they build (a simple,
// sliced or tiled image is one quad over the rect; a horizontal or vertical fill trims the quad by
// fillAmount from the left or bottom; a radial fill keeps the whole quad while fillAmount is above
// zero).
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type { get => m_Type; set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public FillMethod fillMethod { get => m_FillMethod; set { if (m_FillMethod == value) return; m_FillMethod = value; SetVerticesDirty(); } }

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                value = Mathf.Clamp01(value);
                if (m_FillAmount == value) return;
                m_FillAmount = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Gives null without a sprite, unlike Unity, which falls back to the material's main
        /// texture or else the default white texture.
        /// </summary>
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;

        /// <summary>The sprite's rect in its texture's UV space.</summary>
        Vector4 OuterUV()
        {
            var t = m_Sprite.texture;
            if (t == null || t.width == 0 || t.height == 0) return new Vector4(0, 0, 1, 1);
            Rect r = m_Sprite.rect;
            return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (m_Sprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }
            toFill.Clear();
            Rect r = GetPixelAdjustedRect();
            Vector4 uv = OuterUV();
            if (m_Type == Type.Filled)
            {
                if (m_FillAmount < 0.001f) return;
                if (m_FillMethod == FillMethod.Horizontal)
                {
                    r.width *= m_FillAmount;
                    uv.z = uv.x + (uv.z - uv.x) * m_FillAmount;
                }
                else if (m_FillMethod == FillMethod.Vertical)
                {
                    r.height *= m_FillAmount;
                    uv.w = uv.y + (uv.w - uv.y) * m_FillAmount;
                }
            }
            Color32 c = color;
            toFill.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.x, uv.y));
            toFill.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.x, uv.w));
            toFill.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.z, uv.w));
            toFill.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.z, uv.y));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        /// <summary>The sprite's pixel size, sprites being taken at the canvas's 100 pixels per unit.</summary>
        public virtual float preferredWidth => m_Sprite == null ? 0 : m_Sprite.rect.width;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => m_Sprite == null ? 0 : m_Sprite.rect.height;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;

        /// <summary>Pixels are not read, so every point inside the rect counts as a hit.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public partial class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get => m_UVRect;
            set
            {
                if (m_UVRect == value) return;
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Gives null without a texture, unlike Unity, which falls back to the material's main
        /// texture or else the default white texture.
        /// </summary>
        public override Texture mainTexture => m_Texture;

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Rect uv = m_UVRect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.xMax, uv.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
