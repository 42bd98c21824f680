// Stand-in for Unity's 2D physics as the map uses it: BoxCollider2D and PolygonCollider2D shapes in
// world space, Rigidbody2D, Physics2D.OverlapPoint, and trigger messages. Once a frame, after
// LateUpdate, every pair of enabled colliders on active objects where one is a trigger and one has
// a Rigidbody2D (on its object or a parent) is tested: a pair that starts to overlap gets
// OnTriggerEnter2D, one that stops (or loses a collider) gets OnTriggerExit2D, each side told of the
// other. A collider joins these tests the frame after it was added, as at Unity's next physics step.
// Nothing moves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        static Collider2D() { PlayerLoop.onLateFrame += Physics2D.Simulate; PlayerLoop.onReset += Physics2D.ResetContacts; }

        internal readonly int _addedFrame = Time.frameCount;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        /// <summary>Whether the collider takes part in physics now.</summary>
        internal bool simulated => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>The outlines of the shape in world space (x, y).</summary>
        internal virtual IEnumerable<Vector2[]> WorldPaths() { yield break; }

        internal Vector2 ToWorld(Vector2 local)
        {
            return transform.localToWorldMatrix.MultiplyPoint3x4(local + offset);
        }

        public Bounds bounds
        {
            get
            {
                var points = WorldPaths().SelectMany(p => p).ToArray();
                if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(points[0], Vector3.zero);
                foreach (var p in points) b.Encapsulate(p);
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            bool inside = false;
            foreach (var path in WorldPaths())
                if (Physics2D.Inside(path, point)) inside = !inside;
            return inside;
        }
    }

    public sealed partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override IEnumerable<Vector2[]> WorldPaths()
        {
            Vector2 h = size / 2f;
            yield return new[] { ToWorld(new Vector2(-h.x, -h.y)), ToWorld(new Vector2(h.x, -h.y)), ToWorld(new Vector2(h.x, h.y)), ToWorld(new Vector2(-h.x, h.y)) };
        }
    }

    public sealed partial class PolygonCollider2D : Collider2D
    {
        Vector2[][] _paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        /// <summary>Setting the count keeps the first paths and adds empty ones.</summary>
        public int pathCount
        {
            get => _paths.Length;
            set
            {
                var paths = new Vector2[value][];
                for (int i = 0; i < value; i++) paths[i] = i < _paths.Length ? _paths[i] : new Vector2[0];
                _paths = paths;
            }
        }

        public Vector2[] points { get => GetPath(0); set => SetPath(0, value); }

        public Vector2[] GetPath(int index) { return (Vector2[])_paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points) { _paths[index] = (Vector2[])points.Clone(); }

        internal override IEnumerable<Vector2[]> WorldPaths()
        {
            foreach (var path in _paths)
                if (path.Length > 0) yield return path.Select(ToWorld).ToArray();
        }
    }

    public sealed partial class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly List<(Collider2D a, Collider2D b)> _touching = new List<(Collider2D, Collider2D)>();

        internal static void ResetContacts() { _touching.Clear(); }

        static Collider2D[] Colliders()
        {
            return Object.FindAll(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.simulated).ToArray();
        }

        internal static bool Stepped(Collider2D c) { return c._addedFrame < Time.frameCount; }

        /// <summary>The first collider (in the order they were made) on the given layers that holds the point, or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point));
        }

        internal static void Simulate()
        {
            var colliders = Colliders().Where(Stepped).ToArray();
            var now = new List<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            var exits = _touching.Where(p => !now.Contains(p)).ToList();
            var enters = now.Where(p => !_touching.Contains(p)).ToList();
            _touching.Clear();
            _touching.AddRange(now);
            foreach (var p in exits) Tell(p, "OnTriggerExit2D");
            foreach (var p in enters) Tell(p, "OnTriggerEnter2D");
        }

        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a.simulated) pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            if (pair.b.simulated) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            var pa = a.WorldPaths().ToArray();
            var pb = b.WorldPaths().ToArray();
            foreach (var x in pa)
                foreach (var y in pb)
                    if (Crosses(x, y)) return true;
            return pa.Any(x => x.Length > 0 && b.OverlapPoint(x[0])) || pb.Any(y => y.Length > 0 && a.OverlapPoint(y[0]));
        }

        static bool Crosses(Vector2[] x, Vector2[] y)
        {
            for (int i = 0; i < x.Length; i++)
                for (int j = 0; j < y.Length; j++)
                    if (SegmentsMeet(x[i], x[(i + 1) % x.Length], y[j], y[(j + 1) % y.Length])) return true;
            return false;
        }

        static float Cross(Vector2 o, Vector2 a, Vector2 b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }

        static bool SegmentsMeet(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q1, q2, p1), d2 = Cross(q1, q2, p2), d3 = Cross(p1, p2, q1), d4 = Cross(p1, p2, q2);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && OnSegment(q1, q2, p1)) || (d2 == 0 && OnSegment(q1, q2, p2)) || (d3 == 0 && OnSegment(p1, p2, q1)) || (d4 == 0 && OnSegment(p1, p2, q2));
        }

        static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            return Mathf.Min(a.x, b.x) <= p.x && p.x <= Mathf.Max(a.x, b.x) && Mathf.Min(a.y, b.y) <= p.y && p.y <= Mathf.Max(a.y, b.y);
        }

        /// <summary>Even-odd test of a point against one closed outline.</summary>
        internal static bool Inside(Vector2[] path, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                if ((path[i].y > p.y) != (path[j].y > p.y) && p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    inside = !inside;
            return inside;
        }
    }
}
