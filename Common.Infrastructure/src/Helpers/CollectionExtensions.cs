/*
 * Adds several items to a collection at once, one Add each, so an observable collection reports
 * each of them to the views bound to it.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.Helpers
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
