/*
 * Resizes a RectTransform's sizeDelta from its value at Go to a target, optionally holding one
 * axis fixed.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 控制物体大小
    /// </summary>
    public class RectTransformSize : IAction
    {
        /// <summary>
        /// Names the axis held fixed: Height keeps y, Width keeps x, and None lets both change.
        /// </summary>
        public enum Restriction
        {
            None,
            Height,
            Width,
        }

        /// <summary>
        /// 设置可缩放的轴: 水平，垂直
        /// </summary>
        private Restriction _restriction;

        private Vector2 _fromSize;

        private Vector2 _toSize;


        public RectTransformSize()
        {
        }
        
        public void To(Vector2 sizeDelta)
        {
            _toSize = sizeDelta;
        }

        public void SetResctriction(Restriction mode)
        {
            _restriction = mode;
        }

        internal override void Go()
        {
            _fromSize = (tween.transform as RectTransform).sizeDelta;
            base.Go();
        }

        internal override void Update(float t)
        {
            var rectTransform = tween.transform as RectTransform;
            // Clamped lerp: from (100,50) to (200,150) at t 0.5 gives (150,100); with Height, y is
            // put back to 50, giving (150,50).
            var newSize = Vector2.Lerp(_fromSize, _toSize, t);

            if (_restriction == Restriction.Height)
            {
                newSize.y = _fromSize.y;
            }
            else if (_restriction == Restriction.Width)
            {
                newSize.x = _fromSize.x;
            }

            rectTransform.sizeDelta = newSize;
        }
    }
}
