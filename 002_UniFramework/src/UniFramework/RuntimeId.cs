using System.Collections.Generic;

namespace UniFramework
{
	/// <summary>
	/// 运行时ID
	/// Turns a string into an int id that is stable for the run: the same string always gives the
	/// same id, different strings give different ids. Ids count up from 1 in order of first use.
	/// </summary>
	public static class RuntimeId
	{
		private static readonly Dictionary<string, int> s_StringToId = new Dictionary<string, int>();
		private static readonly Dictionary<int, string> s_IdToString = new Dictionary<int, string>();
		private static readonly object s_Lock = new object();
		private static int s_CurrentId = 0;

		/// <summary>
		/// 字符串转运行时ID
		/// </summary>
		public static int ToRuntimeId(string str)
		{
			if (str == null)
			{
				throw new GameFrameworkException("Runtime id string is invalid.");
			}

			lock (s_Lock)
			{
				if (s_StringToId.TryGetValue(str, out int id))
				{
					return id;
				}

				id = ++s_CurrentId;
				s_StringToId.Add(str, id);
				s_IdToString.Add(id, str);
				return id;
			}
		}

		/// <summary>
		/// 运行时ID转字符串; an unknown id gives null.
		/// </summary>
		public static string ToString(int id)
		{
			lock (s_Lock)
			{
				return s_IdToString.TryGetValue(id, out var str) ? str : null;
			}
		}
	}
}
