// Stand-in for Mesh.subMeshCount, as SwitchToCanvasRenderer checks it: a count the host sets.
namespace UnityEngine
{
    public sealed partial class Mesh
    {
        public int subMeshCount { get; set; } = 1;
    }
}
