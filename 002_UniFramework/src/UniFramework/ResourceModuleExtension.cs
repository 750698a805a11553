using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// Shortcuts over IResourceModule.
	/// </summary>
	public static class ResourceModuleExtension
	{
		/// <summary>
		/// 【同步方法】加载精灵: LoadAsset&lt;Sprite&gt;, so an empty or missing address throws.
		/// </summary>
		public static Sprite LoadSpriteSync(this IResourceModule resourceModule, string location)
		{
			return resourceModule.LoadAsset<Sprite>(location);
		}
	}
}
