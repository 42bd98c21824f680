// Stand-in for UnityEngine.TextGenerator and its settings, character and line records, with simple
// fixed metrics: a character is half the font size wide and the font size high, a line is as high
// as its tallest character (or inline quad) times lineSpacing. Every character of the string,
// rich-text markup included, gets a character record and, on a visible line, a quad (markup, spaces
// and line breaks get empty quads); <quad size=S width=W/> is drawn at its '<' as a box S high and
// S*W wide. Positions are in pixels (units times scaleFactor) from the rect's pivot; a character's
// cursorPos is its left edge at its line's top.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public sealed partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        /// <summary>
        /// Always true in this stub; Unity gives false for a font that is not dynamic.
        /// </summary>
        public bool dynamic => true;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
        public float leading;
    }

    public sealed partial class TextGenerator : IDisposable
    {
        const float kAdvance = 0.5f;
        enum Kind { Ink, Space, Break, Markup, Quad }
        struct Glyph { public Kind kind; public float width, height; public Color32 color; }

        static readonly Regex s_StyleTag = new Regex(@"\G<(/?)(b|i|size|color|material)(?:=([^<>]*))?>");
        static readonly Regex s_QuadTag = new Regex(@"\G<quad((?:\s+\w+=[^\s<>/]+)*)\s*/?>");
        static readonly Regex s_Attribute = new Regex(@"(\w+)=([^\s<>/]+)");

        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<UICharInfo> m_Characters = new List<UICharInfo>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        /// <summary>
        /// Empty here; Unity's Dispose frees the generator's native memory.
        /// </summary>
        public void Dispose() { }

        public IList<UIVertex> verts => m_Verts.AsReadOnly();
        public IList<UICharInfo> characters => m_Characters.AsReadOnly();
        public IList<UILineInfo> lines => m_Lines.AsReadOnly();
        public Rect rectExtents { get; private set; }
        public int characterCount => m_Characters.Count;
        public int characterCountVisible { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.updateBounds = true;
            Populate(str, settings);
            return rectExtents.width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.updateBounds = true;
            Populate(str, settings);
            return rectExtents.height;
        }

        /// <summary>
        /// context is ignored and nothing is logged; Unity's version logs generation errors to the
        /// console against context.
        /// </summary>
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) { return Populate(str, settings); }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            int size = settings.fontSize;
            if (settings.resizeTextForBestFit)
            {
                size = settings.resizeTextMinSize;
                for (int f = settings.resizeTextMaxSize; f >= settings.resizeTextMinSize; f--)
                    if (Layout(str, settings, f, false)) { size = f; break; }
            }
            fontSizeUsedForBestFit = size;
            Layout(str, settings, size, true);
            return true;
        }

        static float Number(string s, float fallback)
        {
            s = s.Trim('"', ' ');
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return v;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out v)) return v;
            return fallback;
        }

        /// <summary>Gives each character of the string its kind, box and colour.</summary>
        static Glyph[] Read(string str, TextGenerationSettings s, float sizePx, float scale)
        {
            var glyphs = new Glyph[str.Length];
            var sizes = new Stack<float>();
            var colors = new Stack<Color32>();
            float size = sizePx;
            Color32 color = s.color;
            for (int i = 0; i < str.Length;)
            {
                if (s.richText && str[i] == '<')
                {
                    Match m = s_StyleTag.Match(str, i);
                    if (m.Success)
                    {
                        bool closing = m.Groups[1].Value == "/";
                        string value = m.Groups[3].Value;
                        if (m.Groups[2].Value == "size")
                        {
                            if (!closing) { sizes.Push(size); size = Number(value, size / scale) * scale; }
                            else if (sizes.Count > 0) size = sizes.Pop();
                        }
                        else if (m.Groups[2].Value == "color")
                        {
                            if (!closing) { colors.Push(color); color = ColorUtility.TryParseHtmlString(value.Trim('"'), out var c) ? (Color32)c : color; }
                            else if (colors.Count > 0) color = colors.Pop();
                        }
                        for (int k = 0; k < m.Length; k++) glyphs[i + k] = new Glyph { kind = Kind.Markup, color = color };
                        i += m.Length;
                        continue;
                    }
                    m = s_QuadTag.Match(str, i);
                    if (m.Success)
                    {
                        float qsize = size, qwidth = 1f;
                        foreach (Match a in s_Attribute.Matches(m.Groups[1].Value))
                        {
                            if (a.Groups[1].Value == "size") qsize = Number(a.Groups[2].Value, size / scale) * scale;
                            else if (a.Groups[1].Value == "width") qwidth = Number(a.Groups[2].Value, 1f);
                        }
                        for (int k = 0; k < m.Length; k++) glyphs[i + k] = new Glyph { kind = Kind.Markup, color = color };
                        glyphs[i] = new Glyph { kind = Kind.Quad, width = qsize * qwidth, height = qsize, color = color };
                        i += m.Length;
                        continue;
                    }
                }
                char ch = str[i];
                Kind kind = ch == '\n' ? Kind.Break : char.IsWhiteSpace(ch) ? Kind.Space : Kind.Ink;
                glyphs[i] = new Glyph { kind = kind, width = kind == Kind.Break ? 0 : size * kAdvance, height = size, color = color };
                i++;
            }
            return glyphs;
        }

        /// <summary>Breaks the text into lines at line breaks and, when wrapping, before a word that would pass the width.</summary>
        static List<int> BreakLines(Glyph[] g, bool wrap, float width)
        {
            var starts = new List<int> { 0 };
            float used = 0;
            int lastSpace = -1;
            for (int i = 0; i < g.Length; i++)
            {
                if (g[i].kind == Kind.Break)
                {
                    starts.Add(i + 1);
                    used = 0;
                    lastSpace = -1;
                    continue;
                }
                bool ink = g[i].kind == Kind.Ink || g[i].kind == Kind.Quad;
                if (wrap && ink && used > 0 && used + g[i].width > width + 0.001f)
                {
                    int start = lastSpace >= starts[starts.Count - 1] ? lastSpace + 1 : i;
                    starts.Add(start);
                    used = 0;
                    for (int k = start; k < i; k++) used += g[k].width;
                    lastSpace = -1;
                }
                if (g[i].kind == Kind.Space) lastSpace = i;
                used += g[i].width;
            }
            return starts;
        }

        bool Layout(string str, TextGenerationSettings s, int fontSize, bool commit)
        {
            float scale = s.scaleFactor > 0 ? s.scaleFactor : 1f;
            float sizePx = fontSize * scale;
            float lineSpacing = s.lineSpacing > 0 ? s.lineSpacing : 1f;
            float W = s.generationExtents.x * scale, H = s.generationExtents.y * scale;
            Glyph[] g = Read(str, s, sizePx, scale);
            List<int> starts = BreakLines(g, s.horizontalOverflow == HorizontalWrapMode.Wrap, W);

            int lineTotal = starts.Count;
            var lineWidth = new float[lineTotal];
            var glyphHeight = new float[lineTotal];
            var lineHeight = new float[lineTotal];
            float blockWidth = 0, blockHeight = 0;
            for (int li = 0; li < lineTotal; li++)
            {
                int end = li + 1 < lineTotal ? starts[li + 1] : g.Length;
                float w = 0, inkEnd = 0, h = 0;
                for (int i = starts[li]; i < end; i++)
                {
                    w += g[i].width;
                    if (g[i].kind == Kind.Ink || g[i].kind == Kind.Quad) inkEnd = w;
                    if (g[i].kind != Kind.Markup && g[i].kind != Kind.Break) h = Mathf.Max(h, g[i].height);
                }
                lineWidth[li] = inkEnd;
                glyphHeight[li] = h > 0 ? h : sizePx;
                lineHeight[li] = glyphHeight[li] * lineSpacing;
                blockWidth = Mathf.Max(blockWidth, inkEnd);
                blockHeight += lineHeight[li];
            }
            bool fits = blockHeight <= H + 0.001f && (s.horizontalOverflow == HorizontalWrapMode.Wrap || blockWidth <= W + 0.001f);
            if (!commit) return fits;

            m_Verts.Clear();
            m_Characters.Clear();
            m_Lines.Clear();
            characterCountVisible = 0;
            int visibleLines = lineTotal;
            float visibleHeight = blockHeight;
            if (s.verticalOverflow == VerticalWrapMode.Truncate)
            {
                visibleLines = 0;
                visibleHeight = 0;
                while (visibleLines < lineTotal && visibleHeight + lineHeight[visibleLines] <= H + 0.001f) visibleHeight += lineHeight[visibleLines++];
            }

            float left = -s.pivot.x * W, bottom = -s.pivot.y * H;
            int row = (int)s.textAnchor / 3, col = (int)s.textAnchor % 3;
            float top = row == 0 ? bottom + H : row == 1 ? bottom + H - (H - visibleHeight) * 0.5f : bottom + visibleHeight;
            float y = top, x = left, blockLeft = float.MaxValue;
            for (int li = 0; li < lineTotal; li++)
            {
                int end = li + 1 < lineTotal ? starts[li + 1] : g.Length;
                float x0 = col == 0 ? left : col == 1 ? left + (W - lineWidth[li]) * 0.5f : left + W - lineWidth[li];
                blockLeft = Mathf.Min(blockLeft, x0);
                m_Lines.Add(new UILineInfo { startCharIdx = starts[li], height = Mathf.RoundToInt(lineHeight[li]), topY = y, leading = 0 });
                float baseline = y - glyphHeight[li];
                x = x0;
                for (int i = starts[li]; i < end; i++)
                {
                    m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = g[i].width });
                    if (li < visibleLines) AddQuad(g[i], x, baseline);
                    x += g[i].width;
                }
                if (li < visibleLines) characterCountVisible += end - starts[li];
                if (li + 1 < lineTotal) y -= lineHeight[li];
            }
            m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = 0 });
            rectExtents = s.updateBounds
                ? new Rect(lineTotal > 0 ? blockLeft : left, top - visibleHeight, blockWidth, visibleHeight)
                : new Rect(left, bottom, W, H);
            return fits;
        }

        void AddQuad(Glyph g, float x, float baseline)
        {
            bool drawn = g.kind == Kind.Ink || g.kind == Kind.Quad;
            float r = drawn ? x + g.width : x, t = drawn ? baseline + g.height : baseline;
            AddVertex(new Vector3(x, t), g.color, drawn ? new Vector2(0, 1) : Vector2.zero);
            AddVertex(new Vector3(r, t), g.color, drawn ? new Vector2(1, 1) : Vector2.zero);
            AddVertex(new Vector3(r, baseline), g.color, drawn ? new Vector2(1, 0) : Vector2.zero);
            AddVertex(new Vector3(x, baseline), g.color, Vector2.zero);
        }

        void AddVertex(Vector3 position, Color32 color, Vector2 uv)
        {
            var v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv;
            m_Verts.Add(v);
        }
    }
}
