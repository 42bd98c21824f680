// Stand-in for UnityEngine.Screen's size and dpi: settings a host or test may change.
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
    }
}
