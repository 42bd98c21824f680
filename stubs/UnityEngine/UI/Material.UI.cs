// Stand-in for the Material and Shader members the UI code calls: shader keywords, texture offsets
// (kept as state) and Shader.Find, which answers every name with one shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        readonly HashSet<string> _keywords = new HashSet<string>();
        readonly Dictionary<string, Vector2> _textureOffsets = new Dictionary<string, Vector2>();

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        /// <summary>The keywords enabled on this material (the stand-in's record).</summary>
        public IEnumerable<string> enabledKeywords => _keywords;

        public void SetTextureOffset(string name, Vector2 value) { _textureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return _textureOffsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }
}
