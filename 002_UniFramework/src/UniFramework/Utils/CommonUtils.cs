using System;
using System.Collections.Generic;
using UnityEngine;


namespace UniFramework.Utils
{
    public static class CommonUtils
    {      
     
        /// <summary>
        /// 集合为空或长度为0
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> list)
        {
            // Returns true for a null collection as well as for an empty one.
            return !(list != null && list.Count > 0);
        }

        /// <summary>
        /// string==null 或 长度 ==0
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return (value == null || value.Length == 0);
        }

        /// <summary>
        /// 查找包含该组件的最上层节点
        /// </summary>
        public static T FindRoot<T>(this Transform trans) where T : Component
        {
            // Keeps overwriting while walking up to the scene root. The result is the highest
            // transform, trans itself included, that carries T, or null if none does.
            T outside = null;

            while (trans != null)
            {
                T inside = trans.GetComponent<T>();
                if (inside != null) outside = inside;
                trans = trans.parent;
            }

            return outside;
        }
        
        /// <summary>
        /// 遍历List的拓展方法
        /// <para>根据自己自己的需求所创建表达式Action， 放入方法来实现对List的遍历</para>
        /// </summary>
        /// <typeparam name="T">List的类型 </typeparam>
        /// <param name="action">需要使用的表达式 </param>
        public static void IterateList<T>(this List<T> list, Action<T> action)
        {
            // Count is re-read on every pass, so items that action appends are also visited.
            // Removing items shifts the indexes and can skip an element.
            for (int i = 0; i < list.Count; i++)
            {
                action(list[i]);
            }
        }
        
        /// <summary>
        /// copy list
        /// </summary>
        public static List<T> CopyList<T>(this List<T> list)
        {
            if (null == list)
            {
                // A null list yields a new empty list, so callers never receive null.
                return new List<T>();
            }

            // Shallow copy: reference-type elements are shared with the source list.
            return new List<T>(list.ToArray());
        }
    }
    /// <summary>
    /// 本地时间工具类
    /// </summary>
    public static class LocalTime
    {
        /// <summary>
        /// 获取当前本地时间
        /// </summary>
        public static DateTime Now => DateTime.Now;

        /// <summary>
        /// 获取当前本地时间戳
        /// </summary>
        public static long CurrentTimestamp => UtcTime.ToTimestamp(Now.ToUniversalTime());

        /// <summary>
        /// 获取当前本地时间戳秒
        /// <para>时间戳，单位秒</para>
        /// </summary>
        public static int NowInSeconds =>
            (int)(UtcTime.ToTimestamp(Now.ToUniversalTime()) / 1000L);

        /// <summary>
        /// 将毫秒转换为DateTime
        /// </summary>
        /// <param name="unixMilliseconds">毫秒</param>
        /// <returns></returns>
        public static DateTime ToDateTime(long unixMilliseconds)
        {
            return UtcTime.ToDateTime(unixMilliseconds).ToLocalTime();
        }

        /// <summary>
        /// 将DateTime转换为Unix时间戳(毫秒)
        /// </summary>
        /// <param name="localTime">本地时间</param>
        /// <returns></returns>
        public static long ToTimestamp(DateTime localTime)
        {
            // ToUniversalTime treats an Unspecified DateTime as local and leaves a Utc one
            // unchanged.
            return UtcTime.ToTimestamp(localTime.ToUniversalTime());
        }

        /// <summary>
        /// 判断两次时间是否在同一天。
        /// </summary>
        /// <param name="timestamp1">期望判断时间1</param>
        /// <param name="timestamp2">期望判断时间2</param>
        /// <returns>是否在同一天.</returns>
        public static bool IsSameDay(long timestamp1, long timestamp2)
        {
            // Compares local calendar dates, so the result can differ from UtcTime.IsSameDay for
            // the same timestamps.
            return ToDateTime(timestamp1).Date == ToDateTime(timestamp2).Date;
        }
    }
    /// <summary>
    /// 时间格式化辅助类
    /// <para>提供通用的时间格式化方法,供LocalTime和UtcTime复用</para>
    /// </summary>
    internal static class TimeFormatHelper
    {
        /// <summary>
        /// 格式化持续时间为易读格式(自动选择最简洁的时间单位)
        /// <para>需要注意：当数值为负数时，返回正数距离计算值，所以一般与System.DateTime.Now进行"计算“，而不是直接相减</para>
        /// <para>Examples:</para>
        /// <para>FormatDuration(5000) → "5s"</para>
        /// <para>FormatDuration(120000) → "02m00s"</para>
        /// <para>FormatDuration(5400000) → "1h 30m"</para>
        /// <para>FormatDuration(90000) with Seconds → "01m30s"</para>
        /// <para>FormatDuration(90000) with Minute → "01m30s"</para>
        /// <para>FormatDuration(-5000) → "5s"</para>
        /// </summary>
        public static string FormatDuration(long durationMs, TimeUnit minimalUnit = TimeUnit.Seconds)
        {
            // 计算各级时间单位
            long totalSeconds = Math.Abs(durationMs) / 1000;
            // Sub-second parts are truncated, so 1999 ms and 1000 ms both count as 1s, and 999 ms
            // gives "0s". Math.Abs throws OverflowException for long.MinValue.
            int seconds = (int)(totalSeconds % 60);
            int totalMinutes = (int)(totalSeconds / 60);
            int minutes = totalMinutes % 60;
            int totalHours = totalMinutes / 60;
            int hours = totalHours % 24;
            // Example: 90061000 ms gives totalSeconds 90061, seconds 1, totalMinutes 1501, minutes
            // 1, totalHours 25, hours 1, days 1, which formats as "1d 1h".
            int days = totalHours / 24;

            // 根据最小单位格式化
            if (days > 0 && minimalUnit <= TimeUnit.Days)
            {
                return $"{days}d {hours}h";
            }
            if (totalHours > 0 && minimalUnit <= TimeUnit.Hours)
            {
                // Prints totalHours, not hours, so when the day branch is skipped, 90061000 ms
                // shows as "25h 1m".
                return $"{totalHours}h {minutes}m";
            }
            if (totalMinutes > 0 && minimalUnit <= TimeUnit.Minutes)
            {
                // 当分钟数>=100时,使用不补零格式避免显示异常
                if (minutes >= 100)
                {
                    return $"{minutes}m{seconds}s";
                }
                return $"{minutes:D2}m{seconds:D2}s";
            }
            // When every branch is skipped, the whole duration is shown in seconds, e.g. 3600000
            // ms gives "3600s".
            return $"{totalSeconds}s";
        }

        /// <summary>
        /// 将毫秒数转换为 HH:mm:ss 格式
        /// </summary>
        /// <param name="totalMs">毫秒数</param>
        /// <returns>HH:mm:ss 格式的时间字符串</returns>
        public static string ToHHMMSS(long totalMs)
        {
            // 使用毫秒进行计算, 正负一样处理
            totalMs = Math.Abs(totalMs);
            long totalSeconds = totalMs / 1000;
            long seconds = totalSeconds % 60;
            long totalMinutes = totalSeconds / 60;
            long minutes = totalMinutes % 60;
            // Hours do not wrap at 24: 90061000 ms gives "25:01:01". Math.Abs throws for
            // long.MinValue.
            long hours = totalMinutes / 60;

            return $"{hours:D2}:{minutes:D2}:{seconds:D2}";
        }
    }

    /// <summary>
    /// UTC时间工具类
    /// </summary>
    public static class UtcTime
    {
        /// <summary>
        /// The epoch has Kind Utc. DateTime subtraction ignores Kind, so callers must pass values
        /// that are already UTC.
        /// </summary>
        private static readonly DateTime m_UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// UTC时间（避免使用相对时间,和unix时间戳等概念相关）
        /// </summary>
        public static DateTime Now
        {
            get
            {
                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// UTC时间戳
        /// </summary>
        public static long CurrentTimestamp
        {
            get
            {
                // The cast truncates toward zero, dropping fractional milliseconds.
                return (long)(Now - m_UnixEpoch).TotalMilliseconds;
            }
        }

        /// <summary>
        /// utc时间戳秒
        /// </summary>
        public static int NowInSeconds
        {
            get
            {
                return (int)(Now - m_UnixEpoch).TotalSeconds;
            }
        }

        /// <summary>
        /// 将毫秒转换为DateTime结构体
        /// </summary>
        /// <param name="unixMilliseconds">毫秒</param>
        /// <returns>.</returns>
        public static DateTime ToDateTime(long unixMilliseconds)
        {
            // The result keeps Kind Utc, which lets LocalTime.ToDateTime convert it with
            // ToLocalTime. Out-of-range values throw ArgumentOutOfRangeException.
            return m_UnixEpoch.AddMilliseconds(unixMilliseconds);
        }

        /// <summary>
        /// 将DateTime结构体转换为Unix时间戳(毫秒)
        /// </summary>
        /// <param name="utcTime">参考时间</param>
        /// <returns>Unix时间戳(毫秒)</returns>
        public static long ToTimestamp(DateTime utcTime)
        {
            // A local DateTime passed here is off by the zone offset, because subtraction does not
            // convert it.
            return (long)(utcTime - m_UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 判断两次时间是否在同一天
        /// </summary>
        /// <param name="timestamp1">期望判断时间1</param>
        /// <param name="timestamp2">期望判断时间2</param>
        /// <returns>是否在同一天.</returns>
        public static bool IsSameDay(long timestamp1, long timestamp2)
        {
            // Compares UTC calendar dates, not local ones.
            return ToDateTime(timestamp1).Date == ToDateTime(timestamp2).Date;
        }

        /// <summary>
        /// 格式化持续时间为易读格式（自动选择最简化的时间单位）
        /// <para>Examples:</para>
        /// <para>FormatDuration(5000) → "5s"</para>
        /// <para>FormatDuration(120000) → "02m00s"</para>
        /// <para>FormatDuration(5400000) → "1h 30m"</para>
        /// <para>FormatDuration(90000) with Seconds → "01m30s"</para>
        /// <para>FormatDuration(90000) with Minute → "01m30s"</para>
        /// <para>FormatDuration(-5000) → "5s"</para>
        /// </summary>
        public static string FormatDuration(long durationMs, TimeUnit minimalUnit = TimeUnit.Seconds)
        {
            return TimeFormatHelper.FormatDuration(durationMs, minimalUnit);
        }

        /// <summary>
        /// 将毫秒数转换为 HH:mm:ss 格式
        /// </summary>
        /// <param name="totalMs">毫秒数</param>
        /// <returns>HH:mm:ss 格式的时间字符串</returns>
        public static string ToHHMMSS(long totalMs)
        {
            return TimeFormatHelper.ToHHMMSS(totalMs);
        }
    }
}
