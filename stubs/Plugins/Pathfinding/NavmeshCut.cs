// Stand-in for the A* Pathfinding Project's NavmeshCut and TileHandlerHelper: a cut keeps its
// rectangle, and takes effect (is applied) when the tile handler updates the tiles.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour
    {
        /// <summary>Centre of the cut, local to its object.</summary>
        public Vector3 center;
        /// <summary>Size of the rectangle on the ground (x by z).</summary>
        public Vector2 rectangleSize = new Vector2(1, 1);

        /// <summary>The centre in effect since the last tile update (the stand-in's record).</summary>
        public Vector3 appliedCenter { get; private set; }
        /// <summary>The world position of the cut at the last tile update (the stand-in's record).</summary>
        public Vector3 appliedPosition { get; private set; }
        /// <summary>The rectangle in effect since the last tile update (the stand-in's record).</summary>
        public Vector2 appliedRectangleSize { get; private set; }
        /// <summary>Whether a tile update took the cut in (the stand-in's record).</summary>
        public bool applied { get; private set; }

        internal void Apply()
        {
            appliedCenter = center;
            appliedPosition = transform.position;
            appliedRectangleSize = rectangleSize;
            applied = true;
        }
    }

    public class TileHandlerHelper : MonoBehaviour
    {
        /// <summary>Updates the tiles now: every active cut's current rectangle takes effect.</summary>
        public void ForceUpdate()
        {
            foreach (var cut in FindObjectsOfType<NavmeshCut>())
            {
                if (cut.enabled)
                {
                    cut.Apply();
                }
            }
        }
    }
}
