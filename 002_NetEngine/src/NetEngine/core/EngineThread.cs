/*
 * Provides a background-thread base class and a lock-guarded queue for handing work between
 * threads. EngineThread starts at most one thread per instance to run the subclass's run, logging
 * any exception that escapes it. Stopping sets the volatile bStop flag, which run can poll, and
 * interrupts the thread to wake it from a sleep or wait. TaskQueue lets producers put items while
 * a consumer takes them one at a time or swaps out the whole queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace NetEngine.core
{
    public  abstract class EngineThread
    {
		//线程
        private Thread _thread;
		/// <summary>
		/// Volatile so a write from stop on another thread is seen by run without locking.
		/// </summary>
		protected volatile bool bStop;
        private static ILogger logger = LogUtils.getLogger(typeof(EngineThread));

        public void threadMain()
        {
            try
            {
                run();
            }
            catch(Exception e)
            {
                logger.error("exception: {0}",e);
            }
    
        }

        /// <summary>
        /// daemon true makes a background thread that won't keep the process alive; a second call
        /// only logs, and since _thread stays set a finished thread is never restarted.
        /// </summary>
        public virtual void start(bool daemon)
        {
            lock (this)
            {
                if (_thread == null)
                {
                    _thread = new Thread(threadMain);
                    _thread.IsBackground = daemon;
                    _thread.Start();
                    logger.debug("Thread has been started!");
                }
                else
                    logger.warn("Thread has already been started, ignore");
            }
        }

        /// <summary>
        /// Doesn't wait for the thread to end; call join afterwards for that.
        /// </summary>
        public virtual void stop()
        {
            lock (this)
            {
                try
                {
                    bStop = true;
                    if (_thread.IsAlive)
                    {
                        _thread.Interrupt();
                    }
                }
                catch (Exception e)
                {
                    logger.error("exception", e);
                }
            }
        }

        /// <summary>
        /// Join reads the thread under the same lock as start and stop, then waits outside it, so
        /// those calls are not blocked until the thread ends.
        /// </summary>
        public void join()
        {
            Thread t;
            lock (this)
            {
                t = _thread;
            }
            if (t != null)
            {
                t.Join();
            }
            else
                logger.error("thread not started!");
        }

        /// <summary>
        /// An Interrupt from stop ends the sleep early; the exception is caught and logged, so run
        /// carries on to its next bStop check.
        /// </summary>
        protected void pause(int delayMSec)
        {
            try
            {
                Thread.Sleep(delayMSec);
            }
            catch (Exception e)
            {
                logger.error("exceptin {0}", e);
            }
        }

        //线程主函数
        public abstract void run();
    }

    public class TaskQueue<T>
    {
        private static ILogger logger = LogUtils.getLogger(typeof(TaskQueue<T>));
        private System.Collections.Generic.Queue<T> _queue = new System.Collections.Generic.Queue<T>();
        private readonly object _lock = new object();

        /// <summary>
        /// Swaps in a fresh queue under the lock and returns the old one, which the caller can
        /// drain without locking while producers fill the new one.
        /// </summary>
        public System.Collections.Generic.Queue<T> getAll()
        {
            lock (_lock)
            {
                Queue<T> iq = _queue;
                _queue = new Queue<T>();
                return iq;
            }
        }

        /// <summary>
        /// Returns default(T), null for reference types, rather than throwing when empty.
        /// </summary>
        public T get()
        {
            lock (_lock)
            {
                if (_queue.Count == 0)
                {
                    return default(T);
                }
                return _queue.Dequeue();
            }
        }

        public void put(T task)
        {
            lock (_lock)
            {
                _queue.Enqueue(task);
            }
        }

        //队列长度
        public int size()
        {
            lock (_lock)
            {
                return _queue.Count;
            }
        }

        public void clear()
        {
            lock (_lock)
            {
                _queue.Clear();
            }
        }
    }
}
