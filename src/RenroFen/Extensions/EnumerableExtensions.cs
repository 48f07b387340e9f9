/*
 * General sequence helpers: running an action on each item, comparing two sequences as multisets,
 * a null-tolerant emptiness test and grouping by a key that is computed asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Extensions
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<TSource> ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (var item in source)
            {
                action(item);
            }

            // The same source is returned, so a lazy sequence is enumerated again by any later
            // consumer.
            return source;
        }

        public static bool ContainsSameItems<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            // Count() enumerates both sequences, so lazy inputs are read more than once.
            if (first.Count() != second.Count())
            {
                return false;
            }

            IList<TSource> firstCopy = first.ToList();
            foreach (var item in second)
            {
                // Each match removes one copy, so duplicates must occur equally often: {1,1,2}
                // against {1,2,2} passes the count check but fails when the second 2 is not found.
                if (!firstCopy.Remove(item))
                {
                    return false;
                }
            }

            return firstCopy.Count == 0;
        }

        /// <summary>
        /// A null source yields false instead of throwing.
        /// </summary>
        public static bool IsNotEmpty<TSource>(this IEnumerable<TSource> source) => (source?.Any()).GetValueOrDefault();

        public static async Task<IEnumerable<IGrouping<TKey, TSource>>> GroupByAsync<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, Task<TKey>> keySelector)
        {
            // All key selectors are started before any is awaited, so they run concurrently, and
            // grouping happens only after every key is ready.
            return (await Task.WhenAll(source.Select(async item =>
            {
                var key = await keySelector(item);
                return (Key: key, Item: item);
            })))
                    .GroupBy(entry => entry.Key, entry => entry.Item);
        }
    }
}
