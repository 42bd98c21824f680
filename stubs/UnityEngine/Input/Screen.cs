// Stand-in for UnityEngine.Screen: the screen size in pixels, set by the host; PlayerLoop.Reset
// puts back the default 1280×720.
namespace UnityEngine
{
    public static partial class Screen
    {
        static Screen() { PlayerLoop.onReset += () => { width = 1280; height = 720; }; }

        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
