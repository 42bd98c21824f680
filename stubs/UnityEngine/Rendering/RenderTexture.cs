// Stand-in for UnityEngine.RenderTexture: its size and whether it is created; nothing is rendered
// into it.
namespace UnityEngine
{
    public partial class RenderTexture : Texture
    {
        bool _created;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        public bool Create() { _created = true; return true; }
        public void Release() { _created = false; }
        public bool IsCreated() { return _created; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            // Always a new texture here; Unity may reuse a pooled one.
            var rt = new RenderTexture(width, height, depthBuffer) { name = "TempBuffer " + width + "x" + height };
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null) temp.Release();
        }
    }
}
