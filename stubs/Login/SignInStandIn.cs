// Stand-in for the sign-in services (Facebook, Google, Twitter and Apple sign-in behind IMainLoginMgr), written from the project's callers.
// No sign-in service is here: every login answers failure through the native login message, and the user stays signed out.
// Linked into UniFramework (see UniFramework.csproj) so that LoginMgr's scan finds one per login type.
using SDK.Common;
using UniFramework.Utils;

namespace SDK.Login
{
    public abstract class SignInStandIn : IMainLoginMgr
    {
        private readonly ELoginTypeEnum type;

        protected SignInStandIn(ELoginTypeEnum type) { this.type = type; }

        public ELoginTypeEnum GetLoginType() => type;

        public void DoInit() { }

        public void DoLogin()
        {
            var msg = new SignCallBackMsg { errorCode = -1, errorMsg = type + " sign-in unavailable on this machine", state = false, type = type };
            NativeReceiver.instance.OnNativeCallBack("ELoginMsg%" + JsonUtil.ToString(msg));
        }

        public void DoLogout() => ELogger.Log($"SignIn ===> {type} logout: signed out");

        public bool IsLogin() => false;
        public string GetAssetToken() => null;
        public string GetUserId() => null;
        public string GetUserName() => null;
        public string GetPhotoUrl() => null;
    }

    public class FacebookSignIn : SignInStandIn { public FacebookSignIn() : base(ELoginTypeEnum.FACEBOOK) { } }
    public class GoogleSignIn : SignInStandIn { public GoogleSignIn() : base(ELoginTypeEnum.GOOGLE) { } }
    public class TwitterSignIn : SignInStandIn { public TwitterSignIn() : base(ELoginTypeEnum.TWITTER) { } }
    public class AppleSignIn : SignInStandIn { public AppleSignIn() : base(ELoginTypeEnum.APPLE) { } }
}
