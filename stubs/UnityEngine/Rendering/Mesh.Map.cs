// Stand-in for UnityEngine.Mesh's geometry as the map's drawers build it: vertices, uvs and
// triangle indices are kept (copied in and out, as Unity does) with the bounds of the vertices.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed partial class Mesh
    {
        Vector3[] _vertices = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _indices = new int[0];

        public MeshTopology topology { get; private set; } = MeshTopology.Triangles;

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector2[] uv
        {
            get => (Vector2[])_uv.Clone();
            set => _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        public int[] triangles
        {
            get => topology == MeshTopology.Triangles ? (int[])_indices.Clone() : new int[0];
            set { _indices = value == null ? new int[0] : (int[])value.Clone(); topology = MeshTopology.Triangles; }
        }

        public int vertexCount => _vertices.Length;

        /// <summary>The box around the vertices, kept up to date as they are set.</summary>
        public Bounds bounds { get; set; }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _indices = new int[0];
            topology = MeshTopology.Triangles;
            bounds = new Bounds();
        }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }

        /// <summary>Only channel 0 (uv) is kept.</summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0) uv = uvs.ToArray();
        }

        /// <summary>One submesh is kept.</summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            _indices = (int[])indices.Clone();
            this.topology = topology;
        }

        public int[] GetIndices(int submesh) { return (int[])_indices.Clone(); }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
    }
}
