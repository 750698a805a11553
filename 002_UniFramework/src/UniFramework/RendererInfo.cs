/*
 * Serializable record pairing a renderer with its lightmap index and lightmap offset-and-scale
 * vector.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniFramework
{
	[Serializable]
	public struct RendererInfo
	{
		public Renderer renderer;
		public int LightmapIndex;
		public Vector4 LightmapOffsetScale;
	}

}
