/*
 * Converts between SkuType values and the lowercase strings "inapp" and "subs", in both
 * directions.
 */
using UnityEngine;

namespace SDK.Purchase
{
    /// <summary>
    /// SKU 的Type类型,有两个不同的值，INAPP 和 SUBS
    /// 
    /// NONE 表示未定义或者找不到
    /// </summary>
    public static class SkuTypeHelper
    {
        public const string INAPP = "inapp";
        public const string SUBS = "subs";

        /// <summary>
        /// Extension method. NONE, or any other value, maps to the empty string, which GetType maps
        /// back to NONE.
        /// </summary>
        public static string GetName(this SkuType type)
        {
            return type switch
            {
                SkuType.INAPP => INAPP,
                SkuType.SUBS => SUBS,
                _ => "",
            };
        }

        /// <summary>
        /// Case-sensitive: "INAPP", an empty string or null all give NONE.
        /// </summary>
        public static SkuType GetType(string type)
        {
            return type switch
            {
                INAPP => SkuType.INAPP,
                SUBS => SkuType.SUBS,
                _ => SkuType.NONE,
            };
        }
    }
}
