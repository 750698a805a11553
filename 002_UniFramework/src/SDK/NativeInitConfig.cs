/*
 * Concrete init config that carries app IDs, analytics switches, anti-addiction credentials and
 * platform data set in the Inspector, plus an AdSettingConfig reference. The Is…Enable checks read
 * OTHER_ENABLE_FLAG as a bit mask. Each check asks SDKNameConstantHelper for a layer n by name and
 * tests bit 2^(n-1). The name strings passed here must match the helper's cases exactly.
 */
using SDK.Ad;
using UnityEngine;

namespace SDK
{
    /// <summary>
    /// InitConfig。存储初始化时必须的信息，包括App和平台信息，是使用插件的基础配置，不可为空。
    /// </summary>
    public class NativeInitConfig : InitConfig
    {
        [Header("是否自动上报广告事件")]
        public bool logAdEventAuto = false;

        [Header("SDK_Others的开启状态记录")]
        public int OTHER_ENABLE_FLAG = 0;

        public AdSettingConfig adSettingConfig;

        [Header("防沉迷 - APP_ID")]
        public string ANTI_ADDICTION_APP_ID = "";
        [Header("防沉迷 - APP_SECRET")]
        public string ANTI_ADDICTION_APP_SECRET = "";
        [Header("防沉迷 - 缓存自动登录")]
        public bool ANTI_AUTO_LOGIN;

        [Header("google-services.json 路径")]
        public string GOOGLE_SERVICES_PATH = "";

        [Header("(可选)app信息 - 渠道")]
        public string APP_CHANNEL = "";
        [Header("(可选)app信息 - app名")]
        public string APP_NAME = "";

        [Header("热云 - APP_ID")]
        public string RY_TRACKING_APP_ID = "";
        
        [Header("深度转化 - APP_ID")]
        public string DEEP_CONVERSION_APP_ID = "";
        
        [Header("appflyer - APP_ID")]
        public string AF_APP_ID = "";

        [Header("Apple - APP_ID")]
        public string APPLE_APP_ID = "";

        [Header("是否启用firebase统计")]
        public bool FIREBASE_ENABLE = false;
        
        [Header("是否启用数数统计")] 
        public bool TA_ENABLE = false;

        public string TA_EVENT_APP_ID;

        public string TA_EVENT_URL;

        [Header("Facebook相关应用？")]
        public bool FB_ENABLE = false;

        [Header("自定义Activity？")]
        public bool useCustomerActivity = false;

        public bool isDebugVersion = false;

        public int platformEnum;

        public bool IsReYunEnable()
        {
            // The int cast truncates Pow's float result. Layer 1 gives 2^0 = 1.0, so the flag is
            // 1. An unknown name gives layer -1, so 2^-2 = 0.25 casts to 0, the AND is 0, and the
            // method returns false.
            var flag = (int)Mathf.Pow(2, SDKNameConstantHelper.GetSDKNameLayer("热云") - 1);
            return (OTHER_ENABLE_FLAG & flag) > 0;
        }

        public bool IsDeepConversionEnable()
        {
            var flag = (int)Mathf.Pow(2, SDKNameConstantHelper.GetSDKNameLayer("深度转化") - 1);
            return (OTHER_ENABLE_FLAG & flag) > 0;
        }
        
        public bool IsAppFlyerEnable()
        {
            var flag = (int)Mathf.Pow(2, SDKNameConstantHelper.GetSDKNameLayer("AppFlyer") - 1);
            return (OTHER_ENABLE_FLAG & flag) > 0;
        }

        public bool IsAntiAddictionEnable()
        {
            var flag = (int)Mathf.Pow(2, SDKNameConstantHelper.GetSDKNameLayer("防沉迷") - 1);
            return (OTHER_ENABLE_FLAG & flag) > 0;
        }

        public bool IsPurchaseEnable()
        {
            var flag = (int)Mathf.Pow(2, SDKNameConstantHelper.GetSDKNameLayer("gp内购") - 1);
            return (OTHER_ENABLE_FLAG & flag) > 0;
        }
    }
}
