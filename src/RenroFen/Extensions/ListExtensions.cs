/*
 * Bounds-checked indexing for lists: a null list or an index below zero or past the end returns
 * the type's default instead of throwing. For example, index 3 on a three-item list gives default.
 */
using System.Collections.Generic;
namespace RenroFen.Extensions
{
    public static class ListExtensions
    {
        public static T ElementAtOrDefault<T>(this IList<T> list, int index)
        {
            var result = default(T);

            if (list != null && list.Count > index && index >= 0)
            {
                result = list[index];
            }

            return result;
        }
    }
}
