using System;
using System.Collections.Generic;

namespace DataLayer.Valvovan.Helpers
{
    /// <summary>
    /// Equality comparer built from a predicate. Every item gets the same hash code, so grouping
    /// and distinct calls decide through the predicate alone.
    /// </summary>
    public class GenericComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equals;

        public GenericComparer(Func<T, T, bool> equals)
        {
            _equals = equals;
        }

        public bool Equals(T x, T y) => _equals(x, y);

        public int GetHashCode(T obj) => 0;
    }
}
