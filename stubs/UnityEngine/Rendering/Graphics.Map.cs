// Stand-in for UnityEngine.Graphics.DrawMesh/DrawMeshInstanced and Gizmos: nothing is drawn. Each
// draw is recorded (mesh, matrices, material, a copy of its property block) in Graphics.drawCalls,
// which holds the draws of the latest frame that drew; Gizmos keep their colour.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>One recorded draw (the stand-in's record).</summary>
    public sealed class DrawCall
    {
        public Mesh mesh;
        /// <summary>One matrix for DrawMesh, one per instance for DrawMeshInstanced.</summary>
        public Matrix4x4[] matrices;
        public Material material;
        public int layer;
        public Camera camera;
        public int submeshIndex;
        /// <summary>A copy of the property block as it was at the draw, or null.</summary>
        public MaterialPropertyBlock properties;
        public bool instanced;
        /// <summary>Time.frameCount at the draw.</summary>
        public int frame;
    }

    public static partial class Graphics
    {
        static readonly List<DrawCall> _calls = new List<DrawCall>();

        static Graphics() { PlayerLoop.onReset += _calls.Clear; }

        /// <summary>The draws of the latest frame that drew; a new frame's first draw clears the older ones.</summary>
        public static IList<DrawCall> drawCalls => _calls.AsReadOnly();

        static void Record(DrawCall call)
        {
            call.frame = Time.frameCount;
            if (_calls.Count > 0 && _calls[0].frame != call.frame) _calls.Clear();
            _calls.Add(call);
        }

        static MaterialPropertyBlock Copy(MaterialPropertyBlock block)
        {
            if (block == null) return null;
            var copy = new MaterialPropertyBlock();
            block.CopyTo(copy);
            return copy;
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null, int submeshIndex = 0, MaterialPropertyBlock properties = null)
        {
            Record(new DrawCall { mesh = mesh, matrices = new[] { matrix }, material = material, layer = layer, camera = camera, submeshIndex = submeshIndex, properties = Copy(properties) });
        }

        /// <summary>Unity draws at most 1023 instances in one call and rejects more.</summary>
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices, MaterialPropertyBlock properties = null)
        {
            if (matrices.Count > 1023)
            {
                Debug.LogError("DrawMeshInstanced: the number of instances can not exceed 1023.");
                return;
            }
            Record(new DrawCall { mesh = mesh, matrices = matrices.ToArray(), material = material, submeshIndex = submeshIndex, properties = Copy(properties), instanced = true });
        }
    }

    public static partial class Gizmos
    {
        static Gizmos() { PlayerLoop.onReset += () => color = Color.white; }

        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
