/*
 * Moves the transform's local position by a delta, relative to where the transform is when Go
 * runs.
 */
using UnityEngine;

namespace UAnimation
{
    public class Move : IAction
    {
        private Vector3 _delta;

        private Vector3 _fromPos;
        private Vector3 _toPos;

        public Move()
        {
        }

        internal override void OnInit(Tween tween)
        {
            base.OnInit(tween);
        }

        public Tween To(Vector3 delta)
        {
            _delta = delta;
            return tween;
        }

        internal override void Go()
        {
            if (tween.enableMatrix)
            {
                // MultiplyVector ignores the matrix's translation, so only its rotation and scale
                // reshape the delta.
                _delta = tween.matrix.MultiplyVector(_delta);
            }

            // Both ends are read at Go: a delta of (0,10,0) applied at local (5,0,0) ends at
            // (5,10,0).
            _fromPos = tween.transform.localPosition;
            _toPos = tween.transform.localPosition + _delta;
        }

        internal override void Update(float t)
        {
            base.Update(t);
            tween.transform.localPosition = Vector3.LerpUnclamped(_fromPos, _toPos, t);
        }
    }
}
