/*
 * Abstract config for native ads, holding per-platform key/value configs and four config strings;
 * each subclass names its platform type.
 */
using System.Collections.Generic;

namespace SDK.Ad
{
    /// <summary>
    /// 原生广告为每个平台都单独配置　所以这里有所不同
    /// </summary>
    public abstract class NativeAdConfig : AdConfig
    {
        public List<AdPlatformConfig> platformConfig;

        public string adSettingConfig = "";
        public string adCacheConfig   = "";
        public string adKeyConfig     = "";
        public string adGroupConfig   = "";

        public abstract AdPlatformType GetAdPlatformType();
    }
}
