/*
 * Flat settings record for ad setup: a platform selector, three boolean flags, and string app ids
 * and keys, one field per setting.
 */
namespace SDK.Ad
{
    public class AdSettingConfig
    {
        /// <summary>
        /// Starts at NONE, the key AdMgr forwards to. Every flag starts false and every id or key
        /// starts empty.
        /// </summary>
        public AdPlatformType _adType = AdPlatformType.NONE;

        public bool TA_ENABLE               = false;
        public bool MAX_AAR_IMPLEMENT_CUSTMENT = false;
        public bool isDebugVersion   = false;

        public string ABU_AD_APP_ID           = "";
        public string FACEBOOK_APP_ID         = "";
        public string GDT_APP_ID              = "";
        public string MAX_APPLOVIN_KEY        = "";
        public string MAX_GOOGLE_ADS_APP_KEY  = "";
        public string MTG_APP_ID              = "";
        public string MTG_APP_KEY             = "";
        public string TA_EVENT_APP_ID         = "";
        public string TA_EVENT_URL            = "";
        public string TOPON_APP_ID            = "";
        public string TOPON_APP_KEY           = "";
        public string TT_AD_APP_ID            = "";
    }
}
