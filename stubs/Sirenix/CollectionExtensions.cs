// Stand-in for Odin Inspector's Sirenix.Utilities collection extensions, written from the project's callers.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class CollectionExtensions
    {
        /// <summary>Adds every item of the sequence to the set.</summary>
        public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> range)
        {
            foreach (var item in range) hashSet.Add(item);
        }
    }
}
