/*
 * Rotates the transform by lerping Euler angles and converting the result to a local rotation
 * quaternion on each step.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 角度旋转
    /// </summary>
    public class RotateTo : IAction
    {
        private Vector3 _targetRotation;

        private Vector3 _startRotation;

        private bool _fromCurrentRotation = true;

        public RotateTo()
        {
        }

        public RotateTo From(Vector3 rotation)
        {
            _startRotation = rotation;
            _fromCurrentRotation = false;
            return this;
        }

        /// <summary>
        /// Returns the tween rather than this action, so later calls chain on the tween.
        /// </summary>
        public Tween To(Vector3 rotation)
        {
            _targetRotation = rotation;
            return tween;
        }

        internal override void Go()
        {
            if (_fromCurrentRotation)
            {
                _startRotation = tween.transform.localRotation.eulerAngles;
            }
        }

        internal override void Update(float t)
        {
            // Angles are lerped per component: 0 to 270 on y passes through 135 at t 0.5, turning
            // the long way rather than through -90.
            var newRotation = Vector3.LerpUnclamped(_startRotation, _targetRotation, t);
            var newQuaternion = Quaternion.Euler(newRotation);

            tween.transform.localRotation = newQuaternion;
        }
    }
}
