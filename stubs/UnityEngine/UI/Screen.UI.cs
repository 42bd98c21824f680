// Stand-in for UnityEngine.Screen's size: settings a host or test may change.
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
