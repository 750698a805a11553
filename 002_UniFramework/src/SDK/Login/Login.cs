/*
 * Declares the login contract. ILoginMgr serves a single provider, which it reports through
 * GetLoginType, while IPlatformLoginMgr takes the provider as an ELoginTypeEnum argument on every
 * call, so one object can front several providers. Both expose login, logout, login state, token
 * and profile fields.
 */
namespace SDK.Login
{
    public delegate void ELoginResultDelegate(SignCallBackMsg callBack);

    public enum ELoginTypeEnum
    {
        DEFAULT,
        FACEBOOK,
        GOOGLE,
        TWITTER,
        APPLE
    }

    public interface ILoginMgr
    {
        public ELoginTypeEnum GetLoginType();
        public void DoInit();
        public void DoLogin();
        public void DoLogout();
        public bool IsLogin();
        public string GetAssetToken();
        public string GetUserId();
        public string GetUserName();
        public string GetPhotoUrl();
    }

    public interface IPlatformLoginMgr
    {
        public void DoLogin(ELoginTypeEnum type);
        public void DoLogout(ELoginTypeEnum type);
        public bool IsLogin(ELoginTypeEnum type);
        public string GetAssetToken(ELoginTypeEnum type);
        public string GetUserId(ELoginTypeEnum type);
        public string GetUserName(ELoginTypeEnum type);
        public string GetPhotoUrl(ELoginTypeEnum type);
    }
}
