/*
 * Holds login settings and reads LOGIN_ENABLE_FLAG as a bit mask. Each provider check asks
 * SDKLoginConstantHelper for that provider's layer n and tests bit 2^(n-1). IsLoginEnable is true
 * when any of the three bits is set.
 */
using UnityEngine;

namespace SDK
{
	public class LoginSettingConfig
	{
		public string GOOGLE_LOGIN_SERVER_CLIENT_ID = "";
		public int LOGIN_ENABLE_FLAG = 0;
		public string TWITTER_LOGIN_KEY;
		public string TWITTER_LOGIN_SECRET;

		public bool IsLoginEnable()
		{
			return IsFBLoginEnable() || IsTwitterLoginEnable() || IsGoogleLoginEnable();
		}

		public bool IsFBLoginEnable()
		{
			// Facebook is layer 1, so the flag is 1. With LOGIN_ENABLE_FLAG = 5, Facebook (1) and
			// Twitter (4) report enabled and Google (2) does not.
			var flag = (int)Mathf.Pow(2, SDKLoginConstantHelper.GetSDKNameLayer("Facebook") - 1);
			return (LOGIN_ENABLE_FLAG & flag) > 0;
		}

		public bool IsTwitterLoginEnable()
		{
			var flag = (int)Mathf.Pow(2, SDKLoginConstantHelper.GetSDKNameLayer("TWITTER") - 1);
			return (LOGIN_ENABLE_FLAG & flag) > 0;
		}
		
		public bool IsGoogleLoginEnable()
		{
			var flag = (int)Mathf.Pow(2, SDKLoginConstantHelper.GetSDKNameLayer("GOOGLE") - 1);
			return (LOGIN_ENABLE_FLAG & flag) > 0;
		}
	}
}
