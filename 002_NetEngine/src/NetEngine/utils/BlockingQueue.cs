/*
 * A bounded first-in-first-out queue shared between producer and consumer threads, where every
 * operation locks the inner queue and waits or signals through Monitor on that same object.
 * Enqueue waits while the queue holds maxSize items, and Peek and Dequeue wait while it is empty.
 * Waiters are woken only when the count moves from empty to one, or from full to one below full.
 * Close sets a flag that lets TryDequeue return false instead of waiting once the queue is empty.
 */
using System.Collections.Generic;
using System.Threading;

namespace NetEngine.utils
{
	public class BlockingQueue<T>
	{
		private readonly int maxSize;
		private bool closing;
		private readonly Queue<T> queue = new Queue<T>();

		public BlockingQueue(int maxSize)
		{
			this.maxSize = maxSize;
		}

		public int size()
		{
			return queue.Count;
		}

		public void Enqueue(T item)
		{
			lock (queue)
			{
				// This is a loop because PulseAll wakes every waiter, and another producer may
				// fill the queue again before this one gets the lock.
				while (queue.Count >= maxSize)
				{
					Monitor.Wait(queue);
				}
				queue.Enqueue(item);
				// A count of 1 means the queue was just empty, which is the only state in which
				// consumers can be blocked.
				if (queue.Count == 1)
				{
					// wake up any blocked dequeue
					Monitor.PulseAll(queue);
				}
			}
		}

		public T Peek()
		{
			lock (queue)
			{
				while (queue.Count == 0)
				{
					Monitor.Wait(queue);
				}
				return queue.Peek();
			}
		}

		/// <summary>
		/// Unlike Dequeue, this does not wait; on an empty queue Queue&lt;T&gt;.Dequeue throws
		/// InvalidOperationException.
		/// </summary>
		public T Remove()
		{
			lock(queue)
			{
				T item = queue.Dequeue ();
				// With maxSize 10, removing from 10 items leaves 9; only then can producers be
				// waiting.
				if (queue.Count == maxSize - 1)
				{
					// wake up any blocked enqueue
					Monitor.PulseAll(queue);
				}
				return item;
			}
		}

		public T Dequeue()
		{
			lock (queue)
			{
				while (queue.Count == 0)
				{
					Monitor.Wait(queue);
				}
				T item = queue.Dequeue();
				if (queue.Count == maxSize - 1)
				{
					// wake up any blocked enqueue
					Monitor.PulseAll(queue);
				}


				return item;
			}
		}

		public void Close()
		{
			lock (queue)
			{
				closing = true;
				Monitor.PulseAll(queue);
			}
		}


		public void clear()
		{
			lock (queue) 
			{
				queue.Clear ();
				// wake up any blocked enqueue
				Monitor.PulseAll(queue);
			}
		}


		public bool TryDequeue(out T value)
		{
			lock (queue)
			{
				while (queue.Count == 0)
				{
					// The flag is checked only while the queue is empty, so items left after Close
					// still drain before false is returned.
					if (closing)
					{
						value = default(T);
						return false;
					}
					Monitor.Wait(queue);
				}
				value = queue.Dequeue();
				if (queue.Count == maxSize - 1)
				{
					// wake up any blocked enqueue
					Monitor.PulseAll(queue);
				}
				return true;
			}
		}
	}
}
