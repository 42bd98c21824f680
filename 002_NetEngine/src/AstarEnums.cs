/// <summary>
/// Declares the shared enums and delegate signatures for the pathfinding code: connection kinds,
/// graph debug display modes, graph update threading, heuristic choice, path completion and
/// lifecycle states, logging levels, and callback shapes for paths, nodes, graphs, scans and
/// progress. Nothing here holds state or runs logic, and each member has a fixed integer value, so
/// renumbering a member changes what any stored integer maps to.
/// </summary>
public enum ConnectionType
{
    Connection = 0,
    ModifyNode = 1,
}

public delegate UnityEngine.Vector3[] GetNextTargetDelegate(Pathfinding.Path p, UnityEngine.Vector3 currentPosition);

public enum GraphDebugMode
{
    Areas = 0,
    G = 1,
    H = 2,
    F = 3,
    Penalty = 4,
    Connections = 5,
    Tags = 6,
}

public enum GraphUpdateThreading
{
    UnityThread = 0,
    SeparateThread = 1,
    SeparateAndUnityInit = 2,
}

public enum Heuristic
{
    Manhattan = 0,
    DiagonalManhattan = 1,
    Euclidean = 2,
    None = 3,
}

public delegate void NodeDelegate(Pathfinding.GraphNode node);

public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);

public delegate void OnPathDelegate(Pathfinding.Path p);

public delegate void OnScanDelegate(AstarPath script);

public delegate void OnScanStatus(Pathfinding.Progress progress);

public delegate void OnVoidDelegate();

public enum PathCompleteState
{
    NotCalculated = 0,
    Error = 1,
    Complete = 2,
    Partial = 3,
}

public enum PathLog
{
    None = 0,
    Normal = 1,
    Heavy = 2,
    InGame = 3,
    OnlyErrors = 4,
}

public enum PathState
{
    Created = 0,
    PathQueue = 1,
    Processing = 2,
    ReturnQueue = 3,
    Returned = 4,
}
