// Stand-in for UnityEngine.AndroidJNI: attaching a thread to the Java VM before it calls through
// the bridge, and detaching it after. The stand-in keeps which threads are attached.
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        static readonly HashSet<int> _attached = new HashSet<int>();

        /// <summary>Returns 0 (JNI_OK), as the device does.</summary>
        public static int AttachCurrentThread()
        {
            lock (_attached) _attached.Add(Thread.CurrentThread.ManagedThreadId);
            return 0;
        }

        public static int DetachCurrentThread()
        {
            lock (_attached) _attached.Remove(Thread.CurrentThread.ManagedThreadId);
            return 0;
        }

        /// <summary>How many threads are attached now (the stand-in's state, for tests).</summary>
        public static int attachedThreadCount { get { lock (_attached) return _attached.Count; } }
    }
}
