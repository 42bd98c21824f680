// Stand-in for the Sprite members the UI code reads: its bounds in world units (100 pixels per
// unit, centred on the pivot at the rect's centre).
namespace UnityEngine
{
    public sealed partial class Sprite
    {
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f));
    }
}
