// Stand-in for UnityEngine's asset types (Texture, Texture2D, Sprite, Material, Shader, Mesh,
// AudioClip) and the renderers and cameras that hold them. These are the shared skeletons; each
// part of the stand-in adds the members its callers need in partial files of its own.
namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
    }

    public partial class Shader : Object { }

    public partial class Material : Object
    {
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; color = source.color; enableInstancing = source.enableInstancing;
            _keywords.UnionWith(source._keywords);
            foreach (var f in source._floats) _floats[f.Key] = f.Value;
            foreach (var t in source._textureOffsets) _textureOffsets[t.Key] = t.Value;
        }
    }

    public sealed partial class Mesh : Object { }

    public sealed partial class AudioClip : Object { }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed partial class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public partial class MeshRenderer : Renderer { }

    public sealed partial class Camera : Behaviour { }
}
