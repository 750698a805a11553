/*
 * Adds a shallow dictionary copy to collection helpers.
 */
using System.Collections.Generic;


namespace UniFramework.Utils
{
    /// <summary>
    /// 集合的扩展工具类。
    /// </summary> 
    public static class CollectionsUtils
    {
        /// <summary>
        /// 复制一个字典。
        /// </summary>    
        public static Dictionary<TKey, TValue> CopyDictionary<TKey, TValue>(this IDictionary<TKey, TValue> source)
        {
            // The copy uses the default key comparer and throws on a null source.
            return new Dictionary<TKey, TValue>(source);
        }
    }
}
