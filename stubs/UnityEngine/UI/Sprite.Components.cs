// Stand-in for a Sprite's mesh (vertices, uv, triangles): one quad over its rect, in units of 100
// pixels centred on the pivot, as its bounds are.
namespace UnityEngine
{
    public sealed partial class Sprite
    {
        public Vector2[] vertices
        {
            get
            {
                float w = rect.width / 200f, h = rect.height / 200f;
                return new[] { new Vector2(-w, -h), new Vector2(-w, h), new Vector2(w, h), new Vector2(w, -h) };
            }
        }

        /// <summary>The rect's corners in the texture, 0..1; the whole quad when there is no texture.</summary>
        public Vector2[] uv
        {
            get
            {
                Rect r = texture != null && texture.width > 0 && texture.height > 0
                    ? new Rect(rect.x / texture.width, rect.y / texture.height, rect.width / texture.width, rect.height / texture.height)
                    : new Rect(0, 0, 1, 1);
                return new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) };
            }
        }

        public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };
    }
}
