/*
 * Evaluates cubic Bezier curves. Bezier holds one segment's end points and control points.
 * BezierList spreads a parameter from 0 to 1 over several segments with equal shares.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UAnimation
{
    public class Bezier
    {
        private Vector3 _from;
        private Vector3 _fromTargent;
        private Vector3 _to;
        private Vector3 _toTargent;

        public Bezier(Vector3 from, Vector3 fromTargent, Vector3 to, Vector3 toTargent)
        {
            _from = from;
            _fromTargent = fromTargent;
            _to = to;
            _toTargent = toTargent;
        }
        /// <summary>
        /// t is clamped to the range 0..1, then the cubic Bernstein form is evaluated.
        /// </summary>
        public Vector3 Eval(float t)
        {
            if(t > 1)
            {
                t = 1;
            }
            if(t < 0)
            {
                t = 0;
            }
            return _from * Mathf.Pow(1 - t, 3) + 3 * _fromTargent * t * (1 - t) * (1 - t) + 3 * _toTargent * t * t * (1 - t) + _to * t * t * t;
        }
    }
    public class BezierList
    {
        private List<Bezier> _beziers;
        public BezierList(List<Bezier> beziers)
        {
            _beziers = new List<Bezier>(beziers);
        }
        public int Count {
            get { return _beziers.Count; }
        }

        /// <summary>
        /// An empty list gives zero. With 4 segments and t of 0.6, segLength is 0.25, index is 2,
        /// and segT is 0.1 * 4 = 0.4. For t of 1 or more, the last segment is used at 1. A negative
        /// t picks segment 0 and is clamped there.
        /// </summary>
        public Vector3 Eval(float t)
        {
            if (_beziers.Count == 0)
            {
                return Vector3.zero;
            }
            float segLength = 1.0f / _beziers.Count;
            int index = Mathf.Max(0, (int)(t / segLength));
            Bezier bezier = null;
            float segT = (t % segLength) * Count;
            if (index > Count - 1)
            {
                bezier = _beziers[_beziers.Count - 1];
                segT = 1;
            }else
            {
                bezier = _beziers[index];
            }
            return bezier.Eval(segT);
        }
    }
}
