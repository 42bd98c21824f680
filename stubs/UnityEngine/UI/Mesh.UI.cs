// Stand-in for the Mesh member the UI code calls (Graphic's legacy OnPopulateMesh(Mesh) overrides).
namespace UnityEngine
{
    public sealed partial class Mesh
    {
        /// <summary>Empties the mesh's data (Mesh.Map.cs keeps it); the vertex layout is not kept apart.</summary>
        public void Clear(bool keepVertexLayout) { Clear(); }
    }
}
