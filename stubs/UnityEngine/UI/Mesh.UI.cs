// Stand-in for the Mesh member the UI code calls (Graphic's legacy OnPopulateMesh(Mesh) overrides).
namespace UnityEngine
{
    public sealed partial class Mesh
    {
        /// <summary>The UI part of the stand-in keeps no data on meshes, so there is nothing to clear.</summary>
        public void Clear(bool keepVertexLayout) { }
    }
}
