/*
 * Converts between AdType values and their string names in both directions; the four pairs in the
 * two switches must stay identical for a round trip, e.g. INTER to "interstitialAd" and back.
 */
namespace SDK.Ad
{
    public static class AdTypeHelper
    {
        public static string GetAdName(this AdType type)
        {
            switch (type)
            {
                case AdType.REWARD:
                    return "rewardAd";
                case AdType.INTER:
                    return "interstitialAd";
                case AdType.BANNER:
                    return "bannerAd";
                case AdType.NATIVE:
                    return "nativeAd";
            }

            // NONE or any unlisted value gives an empty string.
            return "";
        }

        public static AdType GetTypeWithName(string adName)
        {
            switch (adName)
            {
                case "rewardAd":
                    return AdType.REWARD;
                case "interstitialAd":
                    return AdType.INTER;
                case "bannerAd":
                    return AdType.BANNER;
                case "nativeAd":
                    return AdType.NATIVE;
            }

            // Null, unknown or differently cased names give NONE.
            return AdType.NONE;
        }
    }
}
