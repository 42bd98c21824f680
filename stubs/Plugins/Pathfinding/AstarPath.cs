// Stand-in for the A* Pathfinding Project's AstarPath, graphs, nodes and nearest-node constraints:
// the scene's pathfinder object, which Seeker paths need, and the constraint members the Lua
// wrapper binds. No graph is scanned.
using UnityEngine;

/// <summary>
/// The scene's pathfinder. <see cref="active"/> is the one awake in the scene; a path asked for
/// while there is none comes back with an error.
/// </summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }
}

namespace Pathfinding
{
    /// <summary>A graph of the pathfinder (nothing is kept on it).</summary>
    public class NavGraph
    {
    }

    /// <summary>A node of a graph: whether it can be walked, its area and its tag.</summary>
    public class GraphNode
    {
        public bool Walkable { get; set; } = true;
        public uint Area { get; set; }
        public uint Tag { get; set; }
    }

    /// <summary>Scan progress, as OnScanStatus hands it on (nothing is scanned).</summary>
    public struct Progress
    {
    }

    /// <summary>
    /// Which graphs and nodes a nearest-node query may answer with. Default asks for walkable
    /// nodes; None takes any node.
    /// </summary>
    public class NNConstraint
    {
        /// <summary>Bit i lets graph i be searched.</summary>
        public int graphMask = -1;
        public bool constrainArea;
        /// <summary>Only used when constrainArea is set; a negative area takes any.</summary>
        public int area = -1;
        public bool constrainWalkability = true;
        public bool walkable = true;
        public bool distanceXZ;
        public bool constrainTags = true;
        /// <summary>Bit t lets nodes with tag t through.</summary>
        public int tags = -1;
        public bool constrainDistance = true;

        static readonly NNConstraint s_Default = new NNConstraint();
        static readonly NNConstraint s_None = new NNConstraint
        {
            constrainWalkability = false,
            constrainTags = false,
            constrainDistance = false,
        };

        /// <summary>One shared instance: a change to its fields is seen by every user.</summary>
        public static NNConstraint Default
        {
            get
            {
                return s_Default;
            }
        }

        /// <summary>One shared instance that takes any node.</summary>
        public static NNConstraint None
        {
            get
            {
                return s_None;
            }
        }

        public virtual bool SuitableGraph(int graphIndex, NavGraph graph)
        {
            return ((graphMask >> graphIndex) & 1) != 0;
        }

        public virtual bool Suitable(GraphNode node)
        {
            if (constrainWalkability && node.Walkable != walkable) return false;
            if (constrainArea && area >= 0 && node.Area != area) return false;
            if (constrainTags && ((tags >> (int)node.Tag) & 1) == 0) return false;
            return true;
        }
    }
}
