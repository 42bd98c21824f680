// Stand-in for UnityEngine.Screen: the screen size in pixels, set by the host.
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
