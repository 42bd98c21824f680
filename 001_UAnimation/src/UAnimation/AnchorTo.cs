/*
 * Animates a RectTransform's anchoredPosition by linear interpolation on the tween's t. Go fixes
 * the start point: the current anchored position, or a From value. When enableMatrix is set, Go
 * passes any explicitly given start point, and the end point, through the tween's matrix. Update
 * then writes the blended position on each step.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// RectTransform anchored pos
    /// </summary>
    public class AnchorTo : IAction
    {
        private Vector2 _fromPos = default;

        private Vector2 _toPos = default;

        /// <summary>
        /// Stays true until From is called; after that, Go keeps the supplied start instead of
        /// reading the current anchored position.
        /// </summary>
        private bool _fromCurrent = true;


        public AnchorTo()
        {
        }

        public AnchorTo From(Vector2 fromPos)
        {
            _fromPos = fromPos;
            _fromCurrent = false;
            return this;
        }

        public AnchorTo To(Vector2 targetPos)
        {
            _toPos = targetPos;
            return this;
        }

        private Matrix4x4 worldToLocalMatrix
        {
            get
            {
                if (this.tween.transform.parent == null)
                {
                    return Matrix4x4.identity;
                }

                return this.tween.transform.parent.worldToLocalMatrix;
            }
        }

        private void CalculateFromPosition()
        {
            if (_fromCurrent)
            {
                _fromPos = tween.rectTransform.anchoredPosition;
            }
            else
            {
                if (tween.enableMatrix)
                {
                    _fromPos = tween.matrix.MultiplyPoint3x4(_fromPos);
                }
            }
        }

        internal override void Go()
        {
            CalculateFromPosition();
            if (tween.enableMatrix)
            {
                _toPos = tween.matrix.MultiplyPoint3x4(_toPos);
            }
        }

        internal override void Update(float t)
        {
            var rectTransform = tween.rectTransform;
            // The blend is unclamped: with from (0,0), to (100,0) and t 1.2 from an overshooting
            // ease, the result is (120,0).
            var totalPos = _fromPos + (_toPos - _fromPos) * t;
            rectTransform.anchoredPosition = totalPos;
        }
    }
}
