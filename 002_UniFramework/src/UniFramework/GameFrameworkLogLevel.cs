/*
 * Log severity levels, stored in a byte, rising from Debug 0 to Fatal 4.
 */
using UnityEngine;

namespace UniFramework
{
	public enum GameFrameworkLogLevel : byte
	{
		Debug = 0,

		Info = 1,

		Warning = 2,

		Error = 3,

		Fatal = 4,
	}
}
