// Stand-in for UnityEngine.Material's float properties and Shader.Find, as the Spine helpers use them.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { _floats[name] = value; }
        /// <summary>0 for a property never set.</summary>
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float value) ? value : 0f; }
    }

    public partial class Shader
    {
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        /// <summary>The stand-in has every shader: each name gives one Shader of that name.</summary>
        public static Shader Find(string name)
        {
            if (!_found.TryGetValue(name, out Shader shader) || shader == null)
                _found[name] = shader = new Shader { name = name };
            return shader;
        }
    }
}
