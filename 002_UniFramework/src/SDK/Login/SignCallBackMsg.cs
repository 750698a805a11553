/*
 * Plain data for a native sign-in result, filled by JSON parsing in NativeReceiver and logged by
 * LoginMgr.
 */
using SDK.Common;
using UnityEngine;
using UnityEngine.UI;

namespace SDK.Login
{
    public class SignCallBackMsg
    {
        public int errorCode;
        public string errorMsg;
        public bool state;
        public string token;
        public ELoginTypeEnum type;
    }
}
