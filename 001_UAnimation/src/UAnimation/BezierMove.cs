/*
 * Moves the tween's RectTransform along a BezierList, setting its world position, not its local
 * one, to the list's value at each t; nothing moves until SetBezierList supplies a list.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 贝塞尔曲线运动
    /// </summary>
    public class BezierMove : IAction
    {
        private BezierList _beziers;

        public BezierMove()
        {
        }

        public void SetBezierList(BezierList beziers)
        {
            _beziers = beziers;
        }

        internal override void Go()
        {
            base.Go();
        }

        internal override void Update(float t)
        {
            if (_beziers == null) return;

            var rectTransform = tween.rectTransform;
            rectTransform.position = _beziers.Eval(t);
        }
    }
}
