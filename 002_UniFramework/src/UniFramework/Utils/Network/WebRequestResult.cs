/*
 * Adapter that turns the IWebRequestCallback calls of the HTTP helpers into UnityEvents and keeps
 * the last outcome as readable state. The constructor wires optional success, failure and
 * completion handlers. OnSuccess or OnFail records the result, fires the matching event and then
 * onComplete, and finally marks the object done.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UniFramework.Utils.Network
{
    public class WebRequestResult: IWebRequestCallback
    {
        // 完成请求的结果阶段性抛出一个事件（没有数据）
        public readonly UnityEvent<int, string> onFail;

        // 完成请求的结果阶段性抛出一个事件（带数据）
        public readonly UnityEvent<byte[]> onSuccess;

        public readonly UnityEvent onComplete;

        /// <summary>
        /// Null actions are skipped, and more listeners can be added later through the public
        /// events.
        /// </summary>
        public WebRequestResult(UnityAction<byte[]> successAction, UnityAction<int, string> failAction, UnityAction completeAction = null)
        {
            onFail = new UnityEvent<int, string>();
            onSuccess = new UnityEvent<byte[]>();
            onComplete = new UnityEvent();
            
            if (successAction != null) this.onSuccess.AddListener(successAction);
            if (failAction != null) this.onFail.AddListener(failAction);
            if (completeAction != null) this.onComplete.AddListener(completeAction);

            this.isDone = false;
        }

        public bool isDone { get; private set; }            // 是否完成情况
        public bool success { get; private set; }           // 是否成功
        public byte[] rawData { get; private set; }         // 数据
        public int httpCode { get; private set; }           // 错误代码
        public string errMsg { get; private set; }          // 错误消息

        #region implement

        public void OnSuccess(byte[] msg)
        {
            // Post paths can pass null on success, which logs as empty content.
            Debug.Log("WebRequestResult => OnSuccess, content=" + (msg == null ? "" : System.Text.Encoding.Default.GetString(msg)));

            this.success = true;
            this.rawData = msg;
            // The code is always set to 200 on success, because the real response code is not
            // passed in.
            this.httpCode = 200;
            this.errMsg = "";

            // isDone becomes true only after every listener has run, so a handler that reads
            // isDone during the callback still sees false.
            this.onSuccess?.Invoke(this.rawData);
            this.onComplete?.Invoke();
            this.isDone = true;
        }

        public void OnFail(int code, string msg)
        {
            Debug.Log("WebRequestResult => OnFail, errMsg=" + msg);

            // A later OnSuccess or OnFail overwrites these fields, so the object keeps only the
            // most recent outcome.
            this.success = false;
            this.rawData = null;
            this.httpCode = code;
            this.errMsg = msg;

            this.onFail?.Invoke(this.httpCode, this.errMsg);
            this.onComplete?.Invoke();

            this.isDone = true;
        }

        #endregion
        
        public override string ToString()
        {
            // rawData prints as its type name, not as the bytes.
            return $"{{Done={isDone}, Success={success}, RawData={rawData}, HttpCode={httpCode}, ErrMsg={errMsg}}}";
        }
    }
}
