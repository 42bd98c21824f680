/*
 * Scales the transform's local scale per axis, linearly, from a start value to a target. The start
 * is the current scale unless From was called.
 */
using UnityEngine;

namespace UAnimation
{
    public class ScaleTo : IAction
    {
        private Vector3 _targetScale;

        private Vector3 _startScale;

        #region 数据设置

        /// <summary>
	    /// 相对于自身缩放大小
	    /// </summary>
	    private bool _fromCurrent = true;

        public ScaleTo()
        {
        }

        public ScaleTo From(Vector3 fromScale)
        {
            _startScale = fromScale;
            _fromCurrent = false;
            return this;
        }

        public ScaleTo To(Vector3 target)
        {
            _targetScale = target;
            return this;
        }

        #endregion

        #region Tween 实现

        internal override void Go()
        {
            if (_fromCurrent)
            {
                _startScale = tween.transform.localScale;
            }
            else
            {
                if (tween.enableMatrix)
                {
                    // With enableMatrix, given values pass through MultiplyVector, so a uniform 2x
                    // matrix turns a target of (1,1,1) into (2,2,2); the current scale is used
                    // unchanged.
                    _startScale = tween.matrix.MultiplyVector(_startScale);
                }
            }

            if (tween.enableMatrix)
            {
                _targetScale = tween.matrix.MultiplyVector(_targetScale);
            }
        }

        internal override void Update(float t)
        {
            // The blend is unclamped: start 1, target 2 and t 1.1 give 2.1.
            var newScale = _startScale + (_targetScale - _startScale) * t;
            tween.transform.localScale = newScale;
        }

        #endregion
    }
}
