/*
 * Declares serializable data for per-scene lighting. A ScriptableObject holds a bake scene name
 * and a list of LightMapInfo entries. Each entry captures skybox, ambient, reflection, fog and
 * lightmap texture settings, along with renderer info and a list of strings. A class-only
 * attribute carrying a location and an optional render-setting location is declared alongside.
 * Nothing here applies or reads this data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// AttributeUsage limits this attribute to classes, and with its defaults it can appear only
	/// once per class.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class GameWorldAttribute : System.Attribute
	{
		public readonly string Location;
		public readonly string RenderSettingLocation;
		/// <summary>
		/// With this constructor, RenderSettingLocation stays null.
		/// </summary>
		public GameWorldAttribute(string location)
		{
			Location = location;
		}
		public GameWorldAttribute(string location, string renderSettingLocation)
		{
			Location = location;
			RenderSettingLocation = renderSettingLocation;
		}
	}
	/// <summary>
	/// 光照数据会存储一份序列化好的数据，运行时反序列化
	/// 里面存留了数据
	/// </summary>
	[System.Serializable]
	public class LightMapDataObj : ScriptableObject
	{
		[Header("场景名称")]
		public string BakeSceneName;
		[Header("场景参数信息")]
		public List<LightMapInfo> Infos;
	}
	[System.Serializable]
	public class LightMapInfo
	{
		[SerializeField]
		public string Title; //LightMapInfo ：加载标题
		[SerializeField]
		public Material Skybox; //LightMapInfo ： Indirect

		//LightMap
		[SerializeField]
		public LightmapsMode Mode; //LightMapInfo ：LightMap
		[SerializeField]
		public LightProbes Probes; //LightMapInfo ：LightMap
		[SerializeField]
		public Texture ReflectionProbeTex;//LightMapInfo
		[SerializeField]
		public Color AmbientColor; //LightMapInfo ：Indirect
		[SerializeField]
		public UnityEngine.Rendering.AmbientMode AmbientMode;//LightMapInfo
		[SerializeField]
		public Color SkyColor;//LightMapInfo
		[SerializeField]
		public Color EquatorColor;//LightMapInfo
		[SerializeField]
		public Color GroundColor;//LightMapInfo

		//Fog
		[SerializeField]
		public bool UseFog; //LightMapInfo ：Other
		[SerializeField]
		public Color FogColor; //LightMapInfo ：Other
		/// <summary>
		/// A new entry starts with Linear fog from 0 to 300 units, but UseFog is false and
		/// FogDensity is 0 until they are set.
		/// </summary>
		[SerializeField]
		public FogMode FogMode = FogMode.Linear; //LightMapInfo ：Other
		[SerializeField]
		public float FogDensity; //LightMapInfo ：Other
		[SerializeField]
		public float LinearFogStartDistance; //LightMapInfo ：Other
		[SerializeField]
		public float LinearFogEndDistance = 300f;//LightMapInfo ：Other

		//ReflectionProbe
		[SerializeField]
		public float ReflectionIntensity; //LightMapInfo ：Indirect
		[SerializeField]
		public int ReflectionBounces; //LightMapInfo ：Indirect

		/// <summary>
		/// The color, direction and shadow-mask lists are separate, and nothing here keeps their
		/// lengths or indices in step.
		/// </summary>
		[SerializeField]
		public List<Texture2D> LightmapsColor; //LightMapInfo ：LightMap
		[SerializeField]
		public List<Texture2D> LightmapsDir; //LightMapInfo ：LightMap
		[SerializeField]
		public List<Texture2D> ShadowMask; //LightMapInfo ：LightMap
		[SerializeField]
		public RendererInfo TerrainRendererInfo;
		[SerializeField]
		public List<RendererInfo> RendererInfos;

		[SerializeField]
		[Header("场景物体显示列表")]
		public List<string> GoShowList;
	}
}
