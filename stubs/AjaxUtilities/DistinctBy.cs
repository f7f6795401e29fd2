// Stand-in for the DistinctBy extension of Microsoft.Ajax.Utilities (WebGrease.dll / AjaxMin.dll),
// which no served package provides. Compiled into the web project; only the member the code calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Ajax.Utilities
{
    public static class DistinctByExtension
    {
        /// <summary>Keeps the first element of each key, in the source's order.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
                if (seen.Add(keySelector(item)))
                    yield return item;
        }
    }
}
