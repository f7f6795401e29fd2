// Stand-in for WebGrease's Microsoft.Ajax.Utilities.DistinctBy (WebGrease is not served): the program
// calls only this extension.
using System;
using System.Collections.Generic;

namespace Microsoft.Ajax.Utilities
{
    public static class EnumerableExtensions
    {
        /// <summary>The elements with distinct keys, in order; the first element of each key is kept.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
                if (seen.Add(keySelector(item)))
                    yield return item;
        }
    }
}
