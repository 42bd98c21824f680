// Stand-in for UnityEngine.Screen's dpi: settings a host or test may change.
namespace UnityEngine
{
    public static partial class Screen
    {
        public static float dpi { get; set; } = 96f;
    }
}
