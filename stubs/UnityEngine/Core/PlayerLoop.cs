// Stand-in for Unity's player loop: PlayerLoop.Tick(deltaTime) advances one frame (Start, Update,
// coroutines, Invoke, LateUpdate, end-of-frame, deferred destroys), and Time follows the ticks.
// Coroutines and their yield instructions live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Follows time exactly in this stub; in Unity fixedTime advances in whole fixedDeltaTime
        /// steps.
        /// </summary>
        public static float fixedTime => time;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The host's side of Unity's main loop. <see cref="Tick"/> runs one frame of <c>deltaTime</c>
    /// seconds; <see cref="Reset"/> destroys every object and starts time again from zero.
    /// </summary>
    public static class PlayerLoop
    {
        static bool _initialized;
        static readonly List<(Object obj, float due)> _destroyQueue = new List<(Object, float)>();
        static readonly List<Action> _mainThreadQueue = new List<Action>();

        /// <summary>Raised once a frame after LateUpdate, before end-of-frame coroutines (for the stand-in's own systems).</summary>
        public static event Action onLateFrame;

        public static void Tick(float deltaTime)
        {
            if (!_initialized)
            {
                _initialized = true;
                RunInitializeOnLoadMethods();
            }
            Time.unscaledDeltaTime = deltaTime;
            // maximumDeltaTime is never applied here; Unity caps deltaTime at it.
            Time.deltaTime = deltaTime * Time.timeScale;
            // No smoothing in this stub; Unity averages over recent frames.
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            foreach (var mb in Snapshot()) if (!mb.started && mb.isActiveAndEnabled && mb.awoken) { mb.started = true; Messages.Send(mb, "Start"); }
            // Runs exactly once per Tick whatever fixedDeltaTime is; Unity runs FixedUpdate zero
            // or more times a frame to keep up with fixedDeltaTime.
            foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "FixedUpdate");
            foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
            foreach (var mb in Snapshot()) if (!mb.destroyed) mb.RunInvokes();
            foreach (var mb in Snapshot()) foreach (var co in mb.coroutines.ToArray()) co.Step(Coroutine.Phase.Update);
            foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");
            onLateFrame?.Invoke();
            foreach (var mb in Snapshot()) if (mb.started && mb.isActiveAndEnabled) Messages.Send(mb, "OnGUI");
            foreach (var mb in Snapshot()) foreach (var co in mb.coroutines.ToArray()) co.Step(Coroutine.Phase.EndOfFrame);
            RunDestroys();
        }

        /// <summary>Ticks <paramref name="frames"/> frames of <paramref name="deltaTime"/> each.</summary>
        public static void Tick(float deltaTime, int frames)
        {
            for (int i = 0; i < frames; i++) Tick(deltaTime);
        }

        static MonoBehaviour[] Snapshot() { return MonoBehaviour.all.Where(m => !m.destroyed).ToArray(); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroyQueue.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in _destroyQueue.ToArray())
            {
                if (d.due > Time.time) continue;
                _destroyQueue.Remove(d);
                if (d.obj) d.obj.DestroyNow();
            }
        }

        static void RunInitializeOnLoadMethods()
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            // Loads the script assembly, as Unity does, whether or not a type of it was used yet.
            Assembly.Load("Assembly-CSharp");
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || asm.GetName().Name != "Assembly-CSharp") continue;
                foreach (var t in asm.GetTypes())
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = (RuntimeInitializeOnLoadMethodAttribute)m.GetCustomAttribute(typeof(RuntimeInitializeOnLoadMethodAttribute));
                        if (a != null) methods.Add((a.loadType, m));
                    }
            }
            foreach (var m in methods.OrderBy(x => x.Item1 == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
            {
                try { m.Item2.Invoke(null, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }

        /// <summary>Destroys every object and sets time back to zero, so each test starts from an empty world.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.Roots()) go.DestroyNow();
            foreach (var o in Object.live.ToArray()) o.DestroyNow();
            MonoBehaviour.all.Clear();
            _destroyQueue.Clear();
            onReset?.Invoke();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            _initialized = false;
        }

        /// <summary>Raised by <see cref="Reset"/> for the stand-in's own static state.</summary>
        public static event Action onReset;

        /// <summary>Whether the [RuntimeInitializeOnLoadMethod] methods already ran.</summary>
        public static bool initialized { get => _initialized; set => _initialized = value; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Immediate, Update, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waiting;
        float _waitUntil;
        int _frame;
        public bool isDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            isDone = true;
            owner.coroutines.Remove(this);
        }

        bool Ready(Phase phase)
        {
            switch (_waiting)
            {
                case null: return phase == Phase.Update && _frame != Time.frameCount;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= _waitUntil;
                case CustomYieldInstruction c: return phase == Phase.Update && _frame != Time.frameCount && !c.keepWaiting;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                case Coroutine co: return phase == Phase.Update && co.isDone;
                default: return phase == Phase.Update && _frame != Time.frameCount;
            }
        }

        internal void Step(Phase phase)
        {
            if (isDone) return;
            if (phase != Phase.Immediate && !Ready(phase)) return;
            while (true)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (isDone) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { _stack.Push(nested); continue; }
                _waiting = y;
                _frame = Time.frameCount;
                if (y is WaitForSeconds w) _waitUntil = Time.time + w.seconds;
                if (y is Coroutine c && c.isDone) continue;
                if (y is AsyncOperation op && op.isDone && phase != Phase.Immediate) continue;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Falls to the default case in Ready, so it resumes on the next frame's Update pass; Unity
    /// resumes it after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        bool _done;
        public bool isDone => _done;
        public float progress { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        /// <summary>Marks the operation finished and raises <c>completed</c> (the stand-in's side).</summary>
        public void Finish()
        {
            if (_done) return;
            _done = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
