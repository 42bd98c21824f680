/*
 * Animates a RawImage's uvRect by lerping the rect's position and size separately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UAnimation
{
    /// <summary>
    /// UV动画
    /// </summary>
    public class RawImageUVOffset : IAction
    {
        private Rect _fromUV = new Rect();
        private Rect _toUV;

        private RawImage _image;

        public RawImageUVOffset()
        {
        }

        public void From(Vector2 position, Vector2 size)
        {
            _fromUV = new Rect(position, size);
        }

        public void To(Vector2 position, Vector2 size)
        {
            _toUV = new Rect(position, size);
        }

        internal override void Go()
        {
            base.Go();
            // The component is fetched at Go; if the object has none, Update does nothing.
            _image = tween.GetComponent<RawImage>();
        }

        internal override void Update(float t)
        {
            if (_image == null) return;
            // Vector2.Lerp clamps t: a position going from (0,0) to (1,0) is (0.5,0) at t 0.5 and
            // stays (1,0) for any t above 1.
            _image.uvRect = new Rect(
                Vector2.Lerp(_fromUV.position, _toUV.position, t),
                Vector2.Lerp(_fromUV.size, _toUV.size, t));
        }
    }
}
