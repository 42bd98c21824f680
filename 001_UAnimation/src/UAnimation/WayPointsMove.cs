/*
 * Moves the transform along a WayPoints path by setting its world position to the path's value at
 * each t; it stays still until SetWayPoints supplies a path.
 */
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 路点运动
    /// </summary>
    public class WayPointsMove : IAction
    {
        private WayPoints _wayPoints;

        public WayPointsMove()
        {
        }

        public void SetWayPoints(WayPoints wayPoints)
        {
            _wayPoints = wayPoints;
        }

        internal override void Go()
        {
            base.Go();
        }

        internal override void Update(float t)
        {
            if (_wayPoints == null) return;

            tween.transform.position = _wayPoints.Eval(t);
        }
    }
}
