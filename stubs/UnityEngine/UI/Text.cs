// Stand-in for UnityEngine.UI.Text: its font settings, the generation settings it hands to its
// TextGenerator (see TextGenerator.cs for the fixed metrics), the mesh it builds from the generated
// glyph quads and its preferred size for layout. A Text without a font builds no mesh.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] protected string m_Text = string.Empty;

        TextGenerator m_TextCache;
        TextGenerator m_TextCacheForLayout;
        readonly UIVertex[] m_TempVerts = new UIVertex[4];

        public TextGenerator cachedTextGenerator => m_TextCache ?? (m_TextCache = new TextGenerator());
        public TextGenerator cachedTextGeneratorForLayout => m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator());

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        void Changed()
        {
            SetVerticesDirty();
            SetLayoutDirty();
        }

        public Font font { get => m_Font; set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize == value) return; m_FontSize = value; Changed(); } }
        public TextAnchor alignment { get => m_Alignment; set { if (m_Alignment == value) return; m_Alignment = value; Changed(); } }
        public bool resizeTextForBestFit { get => m_BestFit; set { if (m_BestFit == value) return; m_BestFit = value; Changed(); } }

        /// <summary>Generator pixels per local unit: the canvas scale factor, or 1 outside a canvas.</summary>
        public float pixelsPerUnit
        {
            get
            {
                var c = canvas;
                return c != null ? c.scaleFactor : 1f;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents,
                font = m_Font,
                fontSize = m_FontSize,
                resizeTextMinSize = m_MinSize,
                resizeTextMaxSize = m_MaxSize,
                textAnchor = m_Alignment,
                scaleFactor = pixelsPerUnit,
                color = color,
                pivot = rectTransform.pivot,
                richText = m_RichText,
                lineSpacing = m_LineSpacing,
                resizeTextForBestFit = m_BestFit,
                updateBounds = false,
                horizontalOverflow = m_HorizontalOverflow,
                verticalOverflow = m_VerticalOverflow,
            };
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (font == null) return;
            var settings = GetGenerationSettings(rectTransform.rect.size);
            cachedTextGenerator.PopulateWithErrors(text, settings, gameObject);
            IList<UIVertex> verts = cachedTextGenerator.verts;
            float unitsPerPixel = 1 / pixelsPerUnit;
            toFill.Clear();
            // Vertices are only scaled, never snapped; Unity's Text shifts them onto the pixel
            // grid when the first one is off it.
            for (int i = 0; i < verts.Count; i++)
            {
                int q = i & 3;
                m_TempVerts[q] = verts[i];
                m_TempVerts[q].position *= unitsPerPixel;
                if (q == 3) toFill.AddUIVertexQuad(m_TempVerts);
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight
            => cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(GetPixelAdjustedRect().size.x, 0f))) / pixelsPerUnit;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }
}
