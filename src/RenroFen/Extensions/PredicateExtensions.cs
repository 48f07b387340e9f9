/*
 * Combines predicates into one that accepts an item only when every non-null predicate does, and
 * stops at the first rejection. An empty sequence accepts everything, and the sequence is
 * enumerated again on each call of the result.
 */
using System;
using System.Collections.Generic;
namespace RenroFen.Extensions
{
    public static class PredicateExtensions
    {
        public static Func<T, bool> Combine<T>(this IEnumerable<Func<T, bool>> predicates)
            => (item) =>
            {
                foreach (var predicate in predicates)
                {
                    if (predicate != null && !predicate(item))
                    {
                        return false;
                    }
                }

                return true;
            };
    }
}
