// Stand-in for the Material and Shader members the UI code calls: shader keywords, texture offsets
// (kept as state) and Shader.Find, which answers every name with one shader of that name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Material
    {
        readonly HashSet<string> _keywords = new HashSet<string>();
        readonly Dictionary<string, Vector2> _textureOffsets = new Dictionary<string, Vector2>();

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }

        public string[] shaderKeywords
        {
            get => _keywords.ToArray();
            set
            {
                _keywords.Clear();
                if (value != null) _keywords.UnionWith(value);
            }
        }

        public void SetTextureOffset(string name, Vector2 value) { _textureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return _textureOffsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }
}
