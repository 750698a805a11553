/*
 * Plain records for native ad cache groups, per-network placement keys and ad settings. Every
 * field is a string, including flag-like ones such as isAutoLoad and isEnabled.
 */
using Newtonsoft.Json;

namespace SDK.Ad
{
    /// <summary>
    /// 缓存配置
    /// </summary>
    public class NativeAdCacheConfig
    {
        public string id;
        public string isAutoLoad;
        public string keys;
        public string type;
    }

    /// <summary>
    /// 广告ID配置
    /// </summary>
    public class NativeAdKeyConfig
    {
        public string id;
        public string key;
        public string network;
    }

    /// <summary>
    /// 广告配置
    /// </summary>
    public class NativeAdSettingConfig
    {
        public string cacheGroup;
        public string desc;
        public string id;
        public string isEnabled;
        public string nativeAdLayout;
    }
}
