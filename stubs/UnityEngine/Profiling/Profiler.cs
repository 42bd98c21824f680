// Stand-in for UnityEngine.Profiling, which LogCollector.cs imports and calls nothing from: the
// Profiler class with no members, so the namespace exists in the engine assembly.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
