// Stand-in for UnityEngine.MaterialPropertyBlock and the Material members the map's drawers set:
// per-draw textures and vector arrays are kept as state; instancing and colour are kept on the
// material.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        public bool enableInstancing { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4[]> _vectorArrays = new Dictionary<string, Vector4[]>();

        public bool isEmpty => _textures.Count == 0 && _vectorArrays.Count == 0;

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        /// <summary>Null for a texture never set.</summary>
        public Texture GetTexture(string name) { return _textures.TryGetValue(name, out var t) ? t : null; }

        public void SetVectorArray(string name, List<Vector4> values) { _vectorArrays[name] = values.ToArray(); }
        public void SetVectorArray(string name, Vector4[] values) { _vectorArrays[name] = (Vector4[])values.Clone(); }
        /// <summary>A copy of the array set, or null.</summary>
        public Vector4[] GetVectorArray(string name) { return _vectorArrays.TryGetValue(name, out var v) ? (Vector4[])v.Clone() : null; }

        public void Clear()
        {
            _textures.Clear();
            _vectorArrays.Clear();
        }

        internal void CopyTo(MaterialPropertyBlock dest)
        {
            dest.Clear();
            foreach (var t in _textures) dest._textures[t.Key] = t.Value;
            foreach (var v in _vectorArrays) dest._vectorArrays[v.Key] = v.Value;
        }
    }
}
