using System.Collections.Generic;
using System.Linq;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the queue extension.
	/// </summary>
	public static class QueueExtensions
	{
		/// <summary>
		/// Converts an ienumerable into a queue.
		/// </summary>
		/// <returns>A queue with the ienumerable inside.</returns>
		/// <param name="items">Ienumerable.</param>
		public static Queue<T> ToQueue<T>(this IEnumerable<T> items)
		{
			// The queue keeps the enumeration order, so the first item is dequeued first.
			return new Queue<T>(items);
		}

		/// <summary>
		/// Dequeue the number of elements.
		/// </summary>
		/// <returns>The elements dequeued.</returns>
		/// <param name="items">Items.</param>
		/// <param name="count">Count.</param>
		public static IEnumerable<T> Dequeue<T>(this Queue<T> items, int count)
		{
			// Returns at most count items; stops early when the queue empties, and a count of zero
			// or less returns an empty list without touching the queue.
			var dequeued = new List<T>();
			for (int i = 0; i < count; i++)
			{
				if (!items.Any())
				{
					break;
				}

				dequeued.Add(items.Dequeue());
			}

			return dequeued;
		}
	}
}
