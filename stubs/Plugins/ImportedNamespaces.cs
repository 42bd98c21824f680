// Stand-in for a namespace that GameRes.cs imports and uses nothing from: the A* Pathfinding
// plugin's Pathfinding.Serialization. An empty declaration.
namespace Pathfinding.Serialization { }
