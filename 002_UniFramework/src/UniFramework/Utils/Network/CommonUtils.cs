/*
 * Extension checks that return true when a collection or string is null or holds no elements or
 * characters.
 */
using System.Collections.Generic;

namespace UniFramework.Utils.Network
{
    public static class CommonUtils
    {
        public static bool IsNullOrEmpty<T>(this ICollection<T> list)
        {
            return list == null || list.Count <= 0;
        }
        public static bool IsNullOrEmpty(this string value)
        {
            return (value == null || value.Length == 0);
        }
    }
}
