// Stand-in for the A* Pathfinding Project's RichPath, RichPart and RichFunnel: a returned path made
// into one funnel part, whose Update gives the corners still ahead of a position.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class RichPath
    {
        readonly List<RichPart> _parts = new List<RichPart>();
        int _currentPart;

        public Seeker seeker { get; private set; }

        /// <summary>Builds the parts of <paramref name="path"/>; a path with an error has none to give.</summary>
        public void Initialize(Seeker seeker, Path path, bool mergePartEndpoints, RichFunnel.FunnelSimplification simplificationMode)
        {
            if (path.error) throw new ArgumentException("Path has an error");
            this.seeker = seeker;
            _parts.Clear();
            _currentPart = 0;
            _parts.Add(new RichFunnel(path.vectorPath, simplificationMode));
        }

        public RichPart GetCurrentPart()
        {
            return _currentPart < _parts.Count ? _parts[_currentPart] : null;
        }
    }

    public abstract class RichPart
    {
    }

    public class RichFunnel : RichPart
    {
        public enum FunnelSimplification
        {
            None = 0,
            Iterative = 1,
        }

        readonly List<Vector3> _points;

        /// <summary>Iterative simplification drops the points that lie on the line through their neighbours.</summary>
        public RichFunnel(List<Vector3> points, FunnelSimplification simplification)
        {
            _points = new List<Vector3>(points);
            if (simplification == FunnelSimplification.Iterative)
            {
                for (int i = 1; i < _points.Count - 1;)
                {
                    Vector3 a = _points[i] - _points[i - 1], b = _points[i + 1] - _points[i];
                    if (a.sqrMagnitude < 1e-8f || Vector3.Cross(a, b).magnitude <= 1e-4f * a.magnitude * b.magnitude && Vector3.Dot(a, b) >= 0) _points.RemoveAt(i);
                    else i++;
                }
            }
        }

        /// <summary>
        /// Puts the corners still ahead of <paramref name="position"/> (those after the segment
        /// nearest to it, the end included) into <paramref name="buffer"/>, at most
        /// <paramref name="numCorners"/>, and returns the nearest point on the path.
        /// </summary>
        public Vector3 Update(Vector3 position, List<Vector3> buffer, int numCorners, out bool lastCorner, out bool requiresRepath)
        {
            requiresRepath = false;
            lastCorner = false;
            if (_points.Count == 0)
            {
                return position;
            }
            int segment = 0;
            Vector3 nearest = _points[0];
            for (int i = 0; i + 1 < _points.Count; i++)
            {
                Vector3 a = _points[i], ab = _points[i + 1] - a;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(position - a, ab) / ab.sqrMagnitude) : 0;
                Vector3 q = a + ab * t;
                if (i == 0 || (q - position).sqrMagnitude < (nearest - position).sqrMagnitude)
                {
                    nearest = q;
                    segment = i;
                }
            }
            for (int i = segment + 1, n = 0; i < _points.Count && n < numCorners; i++, n++)
            {
                buffer.Add(_points[i]);
                lastCorner = i == _points.Count - 1;
            }
            return nearest;
        }
    }
}
