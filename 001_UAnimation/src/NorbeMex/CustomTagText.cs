/*
 * Shows a UI Text with custom tags. Raw text goes through a CustomTextFormatter, which returns the
 * display string and a list of tag records. In play mode, LateUpdate reformats when the text has
 * changed. When layout is dirty, it then generates the glyphs and passes each tag's character
 * cursor position to the callback registered for that tag name. As a mesh effect, ModifyMesh
 * zeroes the UVs of characters at quad tags in every copy of the text mesh. Flags set by SetText,
 * rect size changes and the Text's own dirty-layout callback decide which steps run.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace NorbeMex
{
    [DisallowMultipleComponent]
    public class CustomTagText : BaseMeshEffect
    {
        /// <summary>
        /// Set when glyph positions may have moved; cleared only after LayoutTagElements has run
        /// the tag callbacks.
        /// </summary>
        private bool _layoutDirty;
        /// <summary>
        /// Set when _text must go through the formatter again; cleared by GenerateFormatText.
        /// </summary>
        private bool _textDirty;
        private Text _uiText;
        /// <summary>
        /// Tag records from the last Format call, cleared and refilled on each reformat; read by
        /// both the layout pass and ModifyMesh.
        /// </summary>
        private List<TagGenerator.TagInfo> _tags = new List<TagGenerator.TagInfo>();
        /// <summary>
        /// Raw text with tags, before formatting; the Text component holds the formatted result.
        /// </summary>
        private string _text = string.Empty;

        public event System.Action onLayoutBegin;

        public string text
        {
            get { return _text; }
            set { SetText(value); }
        }

        /// <summary>
        /// Maps a tag name to the callback that places content for it; tags without an entry are
        /// skipped during layout.
        /// </summary>
        private Dictionary<string, Action<TagGenerator.TagInfo, Vector2>> _tagLayouter =
            new Dictionary<string, Action<TagGenerator.TagInfo, Vector2>>();

        /// <summary>
        /// Uses Dictionary.Add, so registering the same tag name twice throws ArgumentException.
        /// </summary>
        public void RegOnTagLayout(string tagName, Action<TagGenerator.TagInfo, Vector2> action)
        {
            _tagLayouter.Add(tagName, action);
        }

        private CustomTextFormatter _textFormatter = new CustomTextFormatter();

        public void AddTagFormatter(string tagName, CustomTextFormatter.TagFormatter tagFormatter)
        {
            _textFormatter.AddTagFormatter(tagName, tagFormatter);
        }


        public void SetText(string text)
        {
            if (text == null)
            {
                throw new Exception("Can not set text tot null");
            }

            // Assigning the same string again leaves both flags untouched, so no reformat or
            // relayout happens.
            if (_text == text) return;
            _text = text;
            _textDirty = true;
            _layoutDirty = true;
        }

        void OnRectTransformDimensionsChange()
        {
            _layoutDirty = true;
        }


        void OnEnable()
        {
            this.uiText.RegisterDirtyLayoutCallback(OnTextLayoutDirty);
            this.uiText.RegisterDirtyVerticesCallback(OnVerticesDirty);
        }

        /// <summary>
        /// Any layout change on the Text sets both flags, so the formatter runs again on the next
        /// update as well as the layout pass.
        /// </summary>
        void OnTextLayoutDirty()
        {
            _layoutDirty = true;
            _textDirty = true;
        }

        void OnVerticesDirty()
        {
        }

        void OnDisable()
        {
            this.uiText.UnregisterDirtyLayoutCallback(OnTextLayoutDirty);
            this.uiText.UnregisterDirtyVerticesCallback(OnVerticesDirty);
        }

        private void OnDestroy()
        {
            onLayoutBegin = null;
        }


        private Text uiText
        {
            get
            {
                if (_uiText == null)
                {
                    _uiText = GetComponent<Text>();
                }

                return _uiText;
            }
        }


        public bool isCharVisible(int charIndex)
        {
            return true;
        }

        private void GenerateFormatText()
        {
            if (_textDirty)
            {
                _tags.Clear();
                String formatedText = _textFormatter.Format(this.text, this._tags);
                uiText.text = formatedText;
                // The flag is cleared only after the assignment, so the dirty-layout callback
                // raised by setting the Text's text does not leave it marked for another format.
                _textDirty = false;
            }
        }


        /// <summary>
        /// Formatting must come first, because the layout pass reads the Text's formatted string
        /// and the tag list that GenerateFormatText rebuilds.
        /// </summary>
        public void UpdateImmediate()
        {
            GenerateFormatText();
            LayoutTagElements();
        }

        private void LateUpdate()
        {
            // Outside play mode nothing is formatted or laid out automatically; UpdateImmediate
            // can still be called directly.
            if (!Application.isPlaying)
            {
                return;
            }

            UpdateImmediate();
        }

        private void LayoutTagElements()
        {
            if (!_layoutDirty) return;
            if (_tags == null) return;
            // Raised once per layout pass, before any tag callback runs.
            if (onLayoutBegin != null)
            {
                onLayoutBegin();
            }

            TextGenerator generator = this.uiText.cachedTextGenerator;
            // Populates the cached generator with the current rect size, so the character cursor
            // positions match what the Text will draw.
            generator.Populate(this.uiText.text,
                this.uiText.GetGenerationSettings(this.uiText.rectTransform.rect.size));
            int total = generator.characterCount;
            var pixelsPerUnit = this.uiText.pixelsPerUnit;
            // The loop ends at the first tag past the generated characters, so any tags listed
            // after it get no callback either.
            for (int i = 0; i < _tags.Count; i++)
            {
                TagGenerator.TagInfo tag = _tags[i];
                //忽略超出显示字符的 Tag
                if (tag.formatedPositionIndex >= total) break;
                // cursorPos is in generator pixels; dividing by pixelsPerUnit gives the Text's
                // local units, e.g. 40 at 2 pixels per unit becomes 20.
                Vector2 tagLocalPos = generator.characters[tag.formatedPositionIndex].cursorPos;
                tagLocalPos /= pixelsPerUnit;
                if (_tagLayouter.ContainsKey(tag.tagName))
                {
                    _tagLayouter[tag.tagName](tag, tagLocalPos);
                }
            }

            _layoutDirty = false;
        }

        /// <summary>
        /// Scratch list shared by all instances, refilled by GetUIVertexStream on each call.
        /// </summary>
        static List<UIVertex> _tempStream = new List<UIVertex>();

        public override void ModifyMesh(VertexHelper vh)
        {
          
            // Quads have 4 vertices and 6 indices per character, so this comes to 4; the guard
            // avoids dividing by zero on an empty mesh.
            int vertexCountPerChar = vh.currentIndexCount  == 0 ? 0 : (6 * vh.currentVertCount) / vh.currentIndexCount;
            int charCount = this.uiText.cachedTextGenerator.characterCountVisible;
            if (charCount == 0 || vertexCountPerChar == 0) return;
            int vertexCountPerCopy = vertexCountPerChar * charCount;

            // Effects such as Shadow or Outline repeat the text mesh; e.g. 10 visible characters
            // at 4 vertices in a 200-vertex mesh give 5 copies, never fewer than 1.
            int textCopyCount = Math.Max(1, vh.currentVertCount / vertexCountPerCopy);

            vh.GetUIVertexStream(_tempStream);

            // The triangle stream has 6 vertices per character, so the counts are recomputed in
            // stream terms: 5 copies of 10 characters give 300 entries, 60 per copy.
            vertexCountPerCopy = _tempStream.Count / textCopyCount;
            vertexCountPerChar = 6;

            for (int i = 0; i < _tags.Count; i++)
            {
                TagGenerator.TagInfo tag = _tags[i];
                int at = tag.formatedPositionIndex;
                // Only tags with the quad flag and a non-negative position change the mesh; their
                // character's vertices get uv0 zeroed in every copy.
                if (at < 0 || !tag.quad) continue;
                for (int j = 0; j < textCopyCount; j++)
                {
                    for (int k = 0; k < vertexCountPerChar; k++)
                    {
                        // e.g. copy 2, character 3, corner k lands at 2*60 + 3*6 + k.
                        int vIndex = j * vertexCountPerCopy + at * vertexCountPerChar + k;
                        if (vIndex >= _tempStream.Count)
                        {
                            continue;
                        }

                        UIVertex uiVertex = _tempStream[vIndex];
                        uiVertex.uv0 = Vector2.zero;
                        _tempStream[vIndex] = uiVertex;
                    }
                }
            }

            // The mesh is rebuilt from the edited triangle stream.
            vh.Clear();
            vh.AddUIVertexTriangleStream(_tempStream);
        }
    }
}
