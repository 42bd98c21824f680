// Stand-in for two namespaces that GameRes.cs imports and uses nothing from: the A* Pathfinding
// plugin's Pathfinding.Serialization, and Serialization. Empty declarations; harmless beside the
// types other stand-ins or project files later put in them.
namespace Pathfinding.Serialization { }
namespace Serialization { }
