/*
 * Names the two byte orders, little-endian and big-endian.
 */
using UnityEngine;

namespace UniFramework.Utils.Network
{
	public enum BitEndian
	{
		Little,
		Big,
	}
}
