/*
 * Locks the inner Queue on each call so threads can share it; Dequeue on an empty queue throws
 * InvalidOperationException.
 */
using System.Collections.Generic;

namespace LoggingInfoLib
{
	public class ObservableQueue<T>
	{
		private readonly Queue<T> queue = new Queue<T>();

		public void Enqueue(T item)
		{
			lock (queue)
			{
				queue.Enqueue(item);
			}
		}

		public T Dequeue()
		{
			lock (queue)
			{
				return queue.Dequeue();
			}
		}

		public bool IsEmpty()
		{
			lock (queue)
			{
				return queue.Count == 0;
			}
		}
	}
}
