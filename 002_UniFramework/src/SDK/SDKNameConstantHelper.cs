/*
 * Maps an SDK name to its 1-based bit layer for the OTHER_ENABLE_FLAG checks. Unknown or
 * differently spelled names give -1.
 */
namespace SDK
{
	/// <summary>
	/// SDK的开启展示配置
	/// </summary>
	public static class SDKNameConstantHelper
	{
		public static int GetSDKNameLayer(string sdkName)
		{
			return sdkName switch
			{
				"热云" => 1,
				"深度转化" => 2,
				"AppFlyer" => 3,
				"防沉迷" => 4,
				"gp内购" => 5,
				_ => -1,
			};
		}
	}
}
