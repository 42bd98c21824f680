// Stand-in for UnityEngine.Sprite's mesh as a full-rect sprite has it: one quad over the sprite's
// bounds, uvs from its rect in the texture. Vertex order: top-left, top-right, bottom-left,
// bottom-right, so uv[2] is the bottom-left corner of the rect.
namespace UnityEngine
{
    public sealed partial class Sprite
    {
        public Vector2[] vertices
        {
            get
            {
                Vector3 min = bounds.min, max = bounds.max;
                return new[] { new Vector2(min.x, max.y), new Vector2(max.x, max.y), new Vector2(min.x, min.y), new Vector2(max.x, min.y) };
            }
        }

        /// <summary>The rect over the texture size; a sprite without a texture spans 0..1.</summary>
        public Vector2[] uv
        {
            get
            {
                Rect r = texture != null && texture.width > 0 && texture.height > 0
                    ? new Rect(rect.x / texture.width, rect.y / texture.height, rect.width / texture.width, rect.height / texture.height)
                    : new Rect(0, 0, 1, 1);
                return new[] { new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin) };
            }
        }

        /// <summary>Two clockwise triangles (Unity's front faces).</summary>
        public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 1, 3 };
    }
}
