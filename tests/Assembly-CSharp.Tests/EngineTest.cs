using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: an empty world, a fresh stand-in root folder, and helpers that tick the
/// player loop as Unity would.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string root;

    protected EngineTest()
    {
        PlayerLoop.Reset();
        root = Path.Combine(Path.GetTempPath(), "unity-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        Application.root = root;
    }

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    /// <summary>Sets a serialized field, as Unity's loader does for a scene or prefab.</summary>
    protected static void SetField(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>
    /// Ticks frames until <paramref name="done"/> holds, sleeping a little each frame for the
    /// threads and sockets behind it, for at most 10 s of real time.
    /// </summary>
    protected static void Until(Func<bool> done, string what = "the condition")
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out waiting for " + what);
            PlayerLoop.Tick(0.02f);
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>Ticks frames of <paramref name="dt"/> seconds until <paramref name="seconds"/> have passed.</summary>
    protected static void Run(float seconds, float dt = 0.02f)
    {
        for (float t = 0; t < seconds - 1e-4f; t += dt) PlayerLoop.Tick(dt);
    }
}
