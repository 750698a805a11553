/*
 * Receives '%'-separated messages from native code on one persistent GameObject, moves handling to
 * the main thread, and routes each message by its first field to the ad, login or purchase
 * manager. The instance getter creates the object on demand; Awake keeps only the first instance
 * and keeps it across scene loads, and OnDestroy clears the static reference.
 */
using System;
using SDK.Ad;
using SDK.Purchase;
using UnityEngine;
using UnityEngine.Events;
using UniFramework.Utils;
using SDK.Login;
using UnityEngine.SceneManagement;

namespace SDK.Common
{
    public class NativeReceiver : MonoBehaviour
    {
        private static NativeReceiver INSTANCE;

        private static readonly char SPLIT_CODE = '%';

        public static NativeReceiver instance
        {
            get
            {
                // AddComponent runs Awake synchronously, which stores the new component in
                // INSTANCE, so the value returned below is already set.
                if (INSTANCE != null) return INSTANCE;

                GameObject go = new GameObject();
                go.AddComponent<NativeReceiver>();
                return INSTANCE;
            }
        }

        /// <summary>
        /// Field 0 names the message type; the meaning of the remaining fields depends on that
        /// type.
        /// </summary>
        public void OnNativeCallBack(string msg)
        {
            GameTaskUtil.RunInMainThread((() =>
            {
                ELogger.LogWarningFormat("ELSDK NativeReceiver ====> OnNativeCallBack Msg: {0}", msg);

                var msgList = msg.Split(SPLIT_CODE);
                if (CommonUtils.IsNullOrEmpty(msgList))
                {
                    return;
                }

                NativeMsgType msgType = NativeMsgHelper.GetMsgType(msgList[0]);
                switch (msgType)
                {
                    case NativeMsgType.AD:
                        OnAdCallBack(msgList);

                        break;
                    case NativeMsgType.LOGIN:
                        OnLoginCallBack(msgList);
                        break;
                    case NativeMsgType.BILLING:
                        OnPurchaseCallBack(msgList);
                        break;
                    case NativeMsgType.INVALID:
                        ELogger.LogWarningFormat("ELSDK NativeReceiver ====> OnNativeCallBack: INVALID Msg: {0}", msg);
                        break;
                    case NativeMsgType.ANTI_ADDICTION:
                        // 防沉迷
                        break;
                    default:
                        // Any NativeMsgType value without a case above throws inside the
                        // main-thread callback.
                        throw new ArgumentOutOfRangeException();
                }
            }));
        }

        private void OnAdCallBack(string[] msgList)
        {
            if (CommonUtils.IsNullOrEmpty(msgList))
            {
                return;
            }

            // Ad messages need at least four fields: type, event type, unit id and ad type; a
            // fifth, if present, is passed on, and anything beyond it is dropped. The arguments
            // are reordered so the ad type comes first.
            if (msgList.Length < 4)
            {
                return;
            }

            var eventType = msgList[1];
            var unitId = msgList[2];
            var adType = msgList[3];

            if (msgList.Length >= 5)
            {
                AdMgr.OnAdEvent(adType, eventType, unitId, msgList[4]);
            }
            else
            {
                AdMgr.OnAdEvent(adType, eventType, unitId, "");
            }
        }

        private void OnLoginCallBack(string[] msgList)
        {
            if (CommonUtils.IsNullOrEmpty(msgList))
            {
                return;
            }

            // Field 1 is parsed as JSON into the callback message; any later fields are ignored.
            if (msgList.Length < 2)
            {
                return;
            }

            LoginMgr.OnNativeCallBack(JsonUtil.ToObject<SignCallBackMsg>(msgList[1]));
        }

        private void OnPurchaseCallBack(string[] msgList)
        {
            if (CommonUtils.IsNullOrEmpty(msgList))
            {
                return;
            }

            if (msgList.Length < 2)
            {
                return;
            }

            PurchaseMgr.OnNativeCallBack(JsonUtil.ToObject<EPurchaseCallBackMsg>(msgList[1]));
        }

        private void Awake()
        {
            if (INSTANCE != null)
            {
                Destroy(gameObject); // 摧毁新建立的那个实例
            }
            else
            {
                INSTANCE = this; // 只允许保存第一个实例
                gameObject.name = "NativeReceiver";
                DontDestroyOnLoad(this.gameObject);
            }
        }

        public void DoInit()
        {
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the reference, so destroying a duplicate leaves
            // the singleton in place.
            if (INSTANCE == this) INSTANCE = null;
        }
    }
}
