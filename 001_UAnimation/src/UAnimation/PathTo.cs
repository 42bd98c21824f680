/*
 * Places the transform at a caller-supplied function of t plus an anchor, the origin by default,
 * writing the result as local position.
 */
using System;
using UnityEngine;

namespace UAnimation
{
    public class PathTo : IAction
    {
        private Func<float, Vector3> _pathFunc;

        private Vector3 _anchor = new Vector3(0, 0, 0);

        public PathTo()
        {
        }

        public PathTo SetPathFunc(Func<float, Vector3> pathFunc)
        {
            _pathFunc = pathFunc;
            return this;
        }

        public void SetAnchor(Vector3 anchor)
        {
            _anchor = anchor;
        }

        internal override void Go()
        {
            base.Go();
        }

        internal override void Update(float t)
        {
            // SetPathFunc must have been called before Update runs; a function returning
            // (t*100,0,0) gives (50,0,0) at t 0.5.
            var pos = _pathFunc.Invoke(t);
            tween.transform.localPosition = _anchor + pos;
        }
    }
}
