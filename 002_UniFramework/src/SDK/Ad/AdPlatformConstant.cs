/*
 * String constants for common app id, key, name and test device settings and a user id; each value
 * is its constant's name in lowercase.
 */
namespace SDK.Ad
{
    public class AdPlatformConstant
    {
        public const string COMMON_APP_ID = "common_app_id";
        public const string COMMON_APP_KEY = "common_app_key";
        public const string COMMON_APP_NAME = "common_app_name";
        public const string COMMON_TEST_DEVICE = "common_test_device";
        public const string MAX_OVERSEA_USER_ID = "max_oversea_user_id";
    }
}
