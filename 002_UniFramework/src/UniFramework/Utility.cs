/*
 * Wraps string.Format in overloads for one to three generic arguments and a params array, each
 * rejecting a null format with GameFrameworkException before formatting.
 */
using System;

namespace UniFramework
{
	/// <summary>
	/// 实用函数集
	/// </summary>
	public static partial class Utility
	{
		/// <summary>
		/// 字符相关的实用函数
		/// </summary>
		public static class Text
		{
			/// <summary>
			/// 获取格式化字符串
			/// A null format throws; arguments are formatted as string.Format does.
			/// </summary>
			public static string Format<T>(string format, T arg)
			{
				CheckFormat(format);
				// The generic argument is still passed to string.Format as object, so a value type
				// is boxed here.
				return string.Format(format, arg);
			}

			public static string Format<T1, T2>(string format, T1 arg1, T2 arg2)
			{
				CheckFormat(format);
				return string.Format(format, arg1, arg2);
			}

			public static string Format<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
			{
				CheckFormat(format);
				return string.Format(format, arg1, arg2, arg3);
			}

			public static string Format(string format, params object[] args)
			{
				CheckFormat(format);
				return string.Format(format, args);
			}

			private static void CheckFormat(string format)
			{
				// Only null is rejected; an empty format passes and gives an empty string.
				if (format == null)
				{
					throw new GameFrameworkException("Format is invalid.");
				}
			}
		}
	}
}
