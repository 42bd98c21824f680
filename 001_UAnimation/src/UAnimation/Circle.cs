/*
 * Moves the tween's transform around a circle in local space, interpolating the angle from a start
 * degree to an end degree with t.
 */
using UnityEngine;

namespace UAnimation
{
    public class Circle : IAction
    {
        private Vector2 _center;
        private float _radius = 100;
        private float _fromDegree = 0;
        private float _toDegree = 360;

        public Circle()
        {
        }

        public Circle SetCenter(Vector2 center)
        {
            _center = center;

            return this;
        }

        public Circle SetRadius(float radius)
        {
            _radius = radius;
            return this;
        }

        public Circle From(float fromDegree)
        {
            _fromDegree = fromDegree;
            return this;
        }

        public Circle To(float to)
        {
            _toDegree = to;
            return this;
        }

        internal override void Update(float t)
        {
            // Degrees become radians before an unclamped lerp, so t past 1 keeps turning; with the
            // defaults 0 to 360 and t 0.25, the angle is 90 degrees.
            var a = Mathf.LerpUnclamped(_fromDegree * Mathf.Deg2Rad, _toDegree * Mathf.Deg2Rad, t);
            float cos = Mathf.Cos(a);
            float sin = Mathf.Sin(a);
            // With center (0,0), radius 100 and 90 degrees, the local position becomes (0,100) and
            // z becomes 0.
            Vector2 pos = _center + new Vector2(cos, sin) * _radius;
            tween.transform.localPosition = pos;
        }
    }
}
