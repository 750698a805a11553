/*
 * Maps ad event enum values to the string names carried in event messages and back again. The two
 * switches hold the same ten pairs, so any listed value survives a round trip:
 * GetEventName(ON_AD_LOADED) gives "OnAdLoaded", and GetEventTypeWithName("OnAdLoaded") gives
 * ON_AD_LOADED back. A change to one switch must be mirrored in the other.
 */
namespace SDK.Ad
{
    public static class AdEventTypeHelper
    {
        /// <summary>
        /// Extension method, so callers can write type.GetEventName().
        /// </summary>
        public static string GetEventName(this AdEventType type)
        {
            switch (type)
            {
                case AdEventType.ON_AD_REWARDED:
                    return "OnAdRewarded";
                case AdEventType.ON_AD_CLOSED:
                    return "OnAdClosed";
                case AdEventType.ON_AD_SHOWED:
                    return "OnAdShowed";
                case AdEventType.ON_AD_SHOW_FAILED:
                    return "OnAdShowFailed";
                case AdEventType.ON_AD_CLICKED:
                    return "OnAdClicked";
                case AdEventType.ON_AD_LOADED:
                    return "OnAdLoaded";
                case AdEventType.ON_AD_LOAD_FAILED:
                    return "OnAdLoadFailed";
                case AdEventType.ON_AD_IMPRESSION:
                    return "OnAdImpression";
                case AdEventType.ON_AD_LOADING:
                    return "OnAdLoading";
                // This name starts lowercase, unlike the rest; the reverse lookup below uses the
                // identical spelling, so both must change together.
                case AdEventType.ON_AD_REVENUE_PAINED:
                    return "onAdRevenuePained";
            }

            // NONE and any value without a case fall through to an empty string instead of
            // throwing.
            return "";
        }

        /// <summary>
        /// A string switch compares exactly and case-sensitively, so "onAdLoaded" does not match
        /// "OnAdLoaded".
        /// </summary>
        public static AdEventType GetEventTypeWithName(string eventName)
        {
            switch (eventName)
            {
                case "OnAdRewarded":
                    return AdEventType.ON_AD_REWARDED;
                case "OnAdClosed":
                    return AdEventType.ON_AD_CLOSED;
                case "OnAdShowed":
                    return AdEventType.ON_AD_SHOWED;
                case "OnAdShowFailed":
                    return AdEventType.ON_AD_SHOW_FAILED;
                case "OnAdClicked":
                    return AdEventType.ON_AD_CLICKED;
                case "OnAdLoaded":
                    return AdEventType.ON_AD_LOADED;
                case "OnAdLoadFailed":
                    return AdEventType.ON_AD_LOAD_FAILED;
                case "OnAdImpression":
                    return AdEventType.ON_AD_IMPRESSION;
                case "OnAdLoading":
                    return AdEventType.ON_AD_LOADING;
                case "onAdRevenuePained":
                    return AdEventType.ON_AD_REVENUE_PAINED;
            }

            // Null, unknown or differently cased names all yield NONE.
            return AdEventType.NONE;
        }
    }
}
