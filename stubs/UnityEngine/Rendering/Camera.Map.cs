// Stand-in for the Camera members the map calls: Camera.main, the pixel size (the screen's, or the
// target texture's), aspect, orthographicSize and ScreenToWorldPoint. The stand-in's cameras project
// orthographically, as the map's 2D cameras do.
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Camera
    {
        float? _aspect;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>Width over height of the pixel size, unless set.</summary>
        public float aspect
        {
            get => _aspect ?? (pixelHeight == 0 ? 0f : (float)pixelWidth / pixelHeight);
            set => _aspect = value;
        }

        public void ResetAspect() { _aspect = null; }

        /// <summary>Half the height of the view in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// A screen point in pixels from the bottom left, at <c>z</c> world units in front of the
        /// camera, in world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = (pixelWidth == 0 ? 0f : position.x / pixelWidth * 2f - 1f) * orthographicSize * aspect;
            float y = (pixelHeight == 0 ? 0f : position.y / pixelHeight * 2f - 1f) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        /// <summary>The world rectangle (x, y) the camera sees (the stand-in's culling).</summary>
        internal Rect viewRect
        {
            get
            {
                Vector2 size = new Vector2(2f * orthographicSize * aspect, 2f * orthographicSize);
                return new Rect((Vector2)transform.position - size / 2f, size);
            }
        }
    }
}
