// Stand-in for the A* Pathfinding Project's Seeker and Path: a path asked for runs straight from the
// start to the end point, and comes back through pathCallback on the seeker's next Update, as a
// pathfinder working between frames returns it. Paths are claimed and released by their users.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        readonly List<object> _claimed = new List<object>();

        /// <summary>The points of the path from start to end, in world space.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();

        public Vector3 startPoint { get; internal set; }
        public Vector3 endPoint { get; internal set; }

        public PathCompleteState CompleteState { get; internal set; }
        public PathState PipelineState { get; internal set; }

        public bool error
        {
            get
            {
                return CompleteState == PathCompleteState.Error;
            }
        }

        public string errorLog { get; internal set; } = "";

        /// <summary>How many users hold the path now (the stand-in's record).</summary>
        public int claimCount
        {
            get
            {
                return _claimed.Count;
            }
        }

        /// <summary>Keeps the path for <paramref name="o"/> until it releases it; one claim per user.</summary>
        public void Claim(object o)
        {
            if (o == null) throw new ArgumentNullException("o");
            if (_claimed.Contains(o)) throw new ArgumentException("You have already claimed the path with that object (" + o + "). Are you claiming the path with the same object twice?");
            _claimed.Add(o);
        }

        /// <summary>Gives up <paramref name="o"/>'s claim; releasing a path it never claimed is an error.</summary>
        public void Release(object o)
        {
            if (o == null) throw new ArgumentNullException("o");
            if (!_claimed.Remove(o)) throw new ArgumentException("You are releasing a path which is not claimed at all by that object (" + o + ").");
        }
    }

    [DisallowMultipleComponent]
    public class Seeker : MonoBehaviour
    {
        /// <summary>Called with every path this seeker returns, errors included.</summary>
        public OnPathDelegate pathCallback;

        Path _pending;

        /// <summary>
        /// Asks for a path from <paramref name="start"/> to <paramref name="end"/>. It comes back on
        /// the next Update; a newer request replaces one not returned yet, which never comes back.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end)
        {
            var p = new Path { startPoint = start, endPoint = end, PipelineState = PathState.PathQueue };
            _pending = p;
            return p;
        }

        /// <summary>The path asked for last, returned or not.</summary>
        public Path GetCurrentPath()
        {
            return _pending;
        }

        void Update()
        {
            var p = _pending;
            if (p == null || p.PipelineState == PathState.Returned)
            {
                return;
            }
            if (AstarPath.active == null)
            {
                p.CompleteState = PathCompleteState.Error;
                p.errorLog = "There is no AstarPath object in the scene";
            }
            else
            {
                p.vectorPath.Add(p.startPoint);
                p.vectorPath.Add(p.endPoint);
                p.CompleteState = PathCompleteState.Complete;
            }
            p.PipelineState = PathState.Returned;
            if (pathCallback != null)
            {
                pathCallback(p);
            }
        }
    }
}
