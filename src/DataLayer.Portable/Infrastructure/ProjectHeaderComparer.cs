/*
 * Equality comparer that treats project headers as equal when their Guids match, shared through
 * one lazily created instance.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class ProjectHeaderComparer : IEqualityComparer<IProjectHeader>
	{
		private static ProjectHeaderComparer _instance;

		public static IEqualityComparer<IProjectHeader> Instance
		{
			get
			{
				// Creation is unsynchronized, but the comparer holds no state, so any instance
				// behaves the same.
				if (_instance == null)
				{
					_instance = new ProjectHeaderComparer();
				}

				return _instance;
			}
		}

		public bool Equals(IProjectHeader x, IProjectHeader y)
		{
			return x.Guid == y.Guid;
		}

		public int GetHashCode(IProjectHeader obj)
		{
			// Hashing the Guid alone keeps the hash in step with Equals.
			return obj.Guid.GetHashCode();
		}
	}
}
