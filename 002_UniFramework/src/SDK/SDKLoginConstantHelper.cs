/*
 * Maps a login provider name to its 1-based bit layer. Names are case-sensitive, and unknown ones
 * give -1.
 */
namespace SDK
{
	/// <summary>
	/// SDK的开启展示配置
	/// </summary>
	public static class SDKLoginConstantHelper
	{
		public static int GetSDKNameLayer(string sdkName)
		{
			return sdkName switch
			{
				"Facebook" => 1,
				"GOOGLE" => 2,
				"TWITTER" => 3,
				_ => -1,
			};
		}
	}
}
