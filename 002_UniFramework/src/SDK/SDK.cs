/*
 * Shared SDK enums and name constants: ad networks, configuration kinds, integration regions,
 * native message kinds, login providers and third-party SDK names, plus the IELConfig and
 * IInjector interfaces.
 */
using System;

namespace SDK
{
    [Serializable]
    public enum AdPlatformType
    {
        /// <summary>
        /// NONE is -1, so the first real platform, ADMOB, gets 0 and each later member counts up
        /// from there.
        /// </summary>
        NONE = -1,
        ADMOB,
        FACEBOOK,
        MAX,
        PANGLE,
        UNITY,
        VUNGLE,
        APPLOVIN,
        MTG,
        GDT,
        TOPON,
        TRADPLUS,
        MOPUB,
        MSDK,
    }

    /// <summary>
    /// 配置类型
    /// </summary>
    public enum EConfigType
    {
        INIT,
        AD,
        EVENT,
        LOGIN,
        PURCHASE,
    }

    /// <summary>
    /// A config object reports which EConfigType it belongs to, so a consumer can route it by that
    /// kind.
    /// </summary>
    public interface IELConfig
    {
        EConfigType GetConfigType();
    }

    public interface IInjector
    {
        void DoInject();
    }

    /// <summary>
    /// 接入平台
    /// </summary>
    public enum IntegrationChannelEnum
    {
        NONE,
        CHINA,
        OVER_SEA,
    }

    /// <summary>
    /// 原生消息类型
    /// </summary>
    public enum NativeMsgType
    {
        INVALID,
        AD,
        LOGIN,
        ANTI_ADDICTION,
        BILLING,
    }

    public static class SDKLoginConstant
    {
        public const string GOOGLE = "GOOGLE";
        /// <summary>
        /// This value is cased differently from the other two, so comparisons must match it
        /// exactly.
        /// </summary>
        public const string FACEBOOK = "Facebook";
        public const string TWITTER = "TWITTER";
    }

    public enum SDKLoginEnum
    {
        DEFAULT,
        FACEBOOK,
        GOOGLE,
        TWITTER,
    }

    public static class SDKNameConstant
    {
        public const string RE_YUN = "热云";
        public const string DEEP_CONVERSION = "深度转化";
        public const string APP_FLYER = "AppFlyer";
        public const string ANTI_ADDICTION = "防沉迷";
        public const string GOOGLE_IN_APP_PURCHASE = "gp内购";
    }

    /// <summary>
    /// Follows the order of SDKNameConstant with NONE added at 0, so RE_YUN is 1.
    /// </summary>
    public enum SDKNameEnum
    {
        NONE,
        RE_YUN,
        DEEP_CONVERSION,
        APP_FLYER,
        ANTI_ADDICTION,
        GOOGLE_IAP,
    }
}
