/*
 * Static HTTP helpers built on UnityWebRequest. GET requests run as coroutines converted to
 * UniTask on the Update loop, while POST and image requests run as coroutines on the HttpMgr
 * singleton. Each request applies headers and a timeout, waits for the response, and then reports
 * through an IWebRequestCallback or, for some failures, through the global OnGetFailed and
 * OnPostFailed hooks. The URLs of GET and POST requests in flight are kept in lists, so InGetting
 * and InPosting can tell whether any are still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace UniFramework.Utils.Network
{
    public static class HttpUtil
    {
        //协议请求时长
        private const int kWebGetTimeout = 8;
        private const int kWebGetConfigTimeout = 15;
        private const int kWebPostTimeout = 8;

        /// <summary>
        /// Hook for failed Post and PostJson requests, called with the url, body, headers,
        /// callback, HTTP code and error text. If it is not set, such a failure reaches no one,
        /// because RealPost does not call callback.OnFail.
        /// </summary>
        public static Action<string, string,Dictionary<string, string>,IWebRequestCallback, int, string> OnPostFailed;//重发
        /// <summary>
        /// Hook for failed Get requests (not GetConfig), called with the url, headers, callback,
        /// code and error. If it is unset, the failure is only logged.
        /// </summary>
        public static Action<string, Dictionary<string, string>, IWebRequestCallback, int, string> OnGetFailed;//重发

        #region Get

        /// <summary>
        /// 发起Get请求- 带查询参数queryDict
        /// </summary>
        /// <param name="url">Get请求url</param>
        /// <param name="callback">完成后回调</param>
        /// <param name="queryDict">查询字段  ?xxx=xxx</param>
        /// <param name="headerDict">http请求头</param>
        /// <param name="timeout">超时时间</param>
        public static void Get(string url, IWebRequestCallback callback, Dictionary<string, string> queryDict,
            Dictionary<string, string> headerDict, int timeout = kWebGetTimeout)
        {
            // BuildUrl appends the escaped query straight after the url with no '?', so the
            // caller's url must already end in '?' or '&'.
            url = BuildUrl(url, queryDict);
            // The query-string overload defaults to the 8-second timeout, while the url-only Get
            // defaults to 15 seconds.
            Get(url, callback, headerDict, timeout);
        }

        /// <summary>
        /// 发起Get请求- 通过拼接字符串得到url
        /// </summary>
        /// <param name="url">Get请求url</param>
        /// <param name="callback">完成后回调</param>
        /// <param name="headerDict">http请求头</param>
        /// <param name="timeout">超时时间</param>
        public static async void GetConfig(string url, IWebRequestCallback callback,
            Dictionary<string, string> headerDict = null, int timeout = kWebGetConfigTimeout)
        {
            // needCallBack set to true sends failures straight to callback.OnFail instead of the
            // OnGetFailed hook. Because the method is async void, the caller cannot await it or
            // catch its exceptions.
            await RealGet(url, callback, headerDict, timeout,true).ToUniTask(PlayerLoopTiming.Update);
        }

        /// <summary>
        /// 发起Get请求- 通过拼接字符串得到url
        /// </summary>
        /// <param name="url">Get请求url</param>
        /// <param name="callback">完成后回调</param>
        /// <param name="headerDict">http请求头</param>
        /// <param name="timeout">超时时间</param>
        public static async void Get(string url, IWebRequestCallback callback,
            Dictionary<string, string> headerDict = null, int timeout = kWebGetConfigTimeout)
        {
            // Failures go to OnGetFailed, never to the callback's OnFail.
            await RealGet(url, callback, headerDict, timeout).ToUniTask(PlayerLoopTiming.Update);
        }

        //已发送get请求中的url
        private static readonly List<string> m_GettingUrl = new List<string>();
        public static bool InGetting => !CommonUtils.IsNullOrEmpty(m_GettingUrl);
        // http的GET请求
        private static IEnumerator RealGet(string url, IWebRequestCallback callback, Dictionary<string, string> headerDict, int timeout,bool needCallBack = false)
        {
            Debug.Log($"HttpUtil =>  Get Start Request url:{url}");
            m_GettingUrl.Add(url);

            var startTime = Time.time;
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                // A null or empty header dictionary adds no headers.
                webRequest.AddHeader(headerDict);
                webRequest.timeout = timeout;

                //协程执行等待直到收到响应
                yield return webRequest.SendWebRequest();

                var code = webRequest.responseCode;

                // Only connection and protocol errors count as failures. Every other result,
                // DataProcessingError included, reaches OnSuccess with the downloaded bytes.
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.ProtocolError:
                        Debug.LogWarning($"HttpUtil => Get Request fail, useTime = {Time.time - startTime}, url={webRequest.url}, error={webRequest.error}");
                        if (needCallBack)
                        {
                            callback?.OnFail((int)webRequest.responseCode, webRequest.error);
                        }
                        else
                        {
                            OnGetFailed?.Invoke(url, headerDict, callback, (int) webRequest.responseCode,
                                webRequest.error);
                        }
                        break;
                    default:
                        Debug.Log($"HttpUtil => Get Request success, useTime = {Time.time - startTime}, Response={webRequest.downloadHandler.text}");
                        callback?.OnSuccess(webRequest.downloadHandler.data);
                        break;
                }
            }

            // This runs after the using block has disposed the request, so InGetting stays true
            // until the callbacks above have returned.
            if (m_GettingUrl.Contains(url))
            {
                m_GettingUrl.Remove(url);
            }
        }

        #endregion

        #region Post

        /// <summary>
        /// AddHeader merges these into the caller's headers. When the caller passes null, this
        /// shared dictionary itself becomes the request's header set, so it must stay unmodified.
        /// </summary>
        private static readonly Dictionary<string, string> m_JsonHeaderDict = new Dictionary<string, string>()
        {
            { "Content-Type", "application/json" },
            { "charset", "utf-8" }
        };

        public static void PostJson(string url, object formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            // A non-null caller dictionary is changed in place and gains the JSON headers for any
            // keys it lacks.
            headerDict = headerDict.AddHeader(m_JsonHeaderDict);
            Post(url, JsonUtil.ToString(formFields), callback, headerDict, timeout);
        }

        /// <summary>
        /// Works like PostJson but goes through Post2, whose failures call callback.OnFail and
        /// which InPosting does not track.
        /// </summary>
        public static void PostJson2(string url, object formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            headerDict = headerDict.AddHeader(m_JsonHeaderDict);
            Post2(url, JsonUtil.ToString(formFields), callback, headerDict, timeout);
        }

        /// <summary>
        /// The string is sent as the body unchanged.
        /// </summary>
        public static void PostJson(string url, string formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            headerDict = headerDict.AddHeader(m_JsonHeaderDict);
            Post(url, formFields, callback, headerDict, timeout);
        }

        public static void Post(string url, Dictionary<object, object> formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            // The fields are serialised to JSON but sent without the JSON Content-Type header,
            // unlike PostJson.
            string data = JsonUtil.ToString(formFields);
            Post(url, data, callback, headerDict, timeout);
        }

        public static void Post(string url, WWWForm formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            // The form's url-encoded fields are the body, sent with the form's Content-Type.
            headerDict = headerDict.AddHeader(formFields.headers);
            // The form bytes are decoded as UTF-8 here and encoded back to bytes in RealPost.
            string data = Encoding.UTF8.GetString(formFields.data);
            Post(url, data, callback, headerDict, timeout);
        }

        public static void Post(string url, string formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            // The first call creates the HttpMgr host object, and the coroutine stops if that
            // object is destroyed.
            HttpMgr.instance.StartCoroutine(RealPost(url, formFields, callback, headerDict, timeout));
        }
        
        public static void Post2(string url, string formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict = null, int timeout = kWebPostTimeout)
        {
            HttpMgr.instance.StartCoroutine(RealPost2(url, formFields, callback, headerDict, timeout));
        }

        //已发送Post请求中的url
        private static readonly List<string> m_PosingUrl = new List<string>();
        public static bool InPosting => !CommonUtils.IsNullOrEmpty(m_PosingUrl);

        /// <summary>
        /// 通过form表单提交参数
        /// </summary>
        private static IEnumerator RealPost(string url, string formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict, int timeout)
        {
            m_PosingUrl.Add(url);

            var startTime = Time.time;
            using (var webRequest = new UnityWebRequest(url, "POST"))
            {
                webRequest.AddHeader(headerDict);
                webRequest.timeout = timeout;
                // A buffer handler is set so that the response bytes are available in the success
                // branch.
                webRequest.downloadHandler = new DownloadHandlerBuffer();

                // With a null or empty body, no upload handler is attached and the POST is sent
                // without a body.
                if (!CommonUtils.IsNullOrEmpty(formFields))
                {
                    var data = Encoding.UTF8.GetBytes(formFields);
                    webRequest.uploadHandler = new UploadHandlerRaw(data);
                }

                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.ProtocolError:
                        // Logs the result kind, while the error text goes to the hook.
                        Debug.LogWarning($"HttpUtil => Post Request fail, url={webRequest.url}, error={webRequest.result}");
                        // The caller's callback is not invoked on failure here. It is handed to
                        // OnPostFailed together with the request details.
                        OnPostFailed?.Invoke(url, formFields, headerDict, callback, (int)webRequest.responseCode,
                            webRequest.error);
                        break;
                    default:
                        if (webRequest.downloadHandler != null)
                        {
                            Debug.Log($"HttpUtil => Post Request success, Response={webRequest.downloadHandler.text}");
                            callback?.OnSuccess(webRequest.downloadHandler.data);
                        }
                        else
                        {
                            callback?.OnSuccess(null);
                        }
                        break;
                }
            }

            var runningTime = (Time.time - startTime);
            // Removes one entry for this URL, matching the single Add at the start.
            if (m_PosingUrl.Contains(url))
            {
                m_PosingUrl?.Remove(url);
            }
        }
        
        /// <summary>
        /// 通过form表单提交参数
        /// </summary>
        private static IEnumerator RealPost2(string url, string formFields, IWebRequestCallback callback, Dictionary<string, string> headerDict, int timeout)
        {
            // Unlike RealPost, this keeps no URL tracking and sends failures straight to
            // callback.OnFail.
            var startTime = Time.time;
            using (var webRequest = new UnityWebRequest(url, "POST"))
            {
                webRequest.AddHeader(headerDict);
                webRequest.timeout = timeout;
                webRequest.downloadHandler = new DownloadHandlerBuffer();

                if (!CommonUtils.IsNullOrEmpty(formFields))
                {
                    var data = Encoding.UTF8.GetBytes(formFields);
                    webRequest.uploadHandler = new UploadHandlerRaw(data);
                }

                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.ConnectionError 
                    || webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogWarning($"HttpUtil => Post Request fail, url={webRequest.url}, error={webRequest.result}");
                    callback?.OnFail((int)webRequest.responseCode, webRequest.error);
                }
                else
                {
                    if (webRequest.downloadHandler != null)
                    {
                        Debug.Log($"HttpUtil => Post Request success, Response={webRequest.downloadHandler.text}");
                        callback?.OnSuccess(webRequest.downloadHandler.data);
                    }
                    else
                    {
                        callback?.OnSuccess(null);
                    }
                }
            }

            var runningTime = (Time.time - startTime);
        }

        #endregion

        #region 获取图片资源

        /// <summary>
        /// 通过uri请求图片
        /// </summary>
        /// <param name="uri">uri url链接</param>
        /// <param name="callback">图片回调</param>
        public static void GetImage(string uri, Action<Texture2D> callback, Action<int, string> fallCallback = null)
        {
            // Runs on the HttpMgr host object.
            HttpMgr.instance.StartCoroutine(RealGetImage(uri, callback, fallCallback));
        }

        // http的GET请求
        static IEnumerator RealGetImage(string uri, Action<Texture2D> callback, Action<int, string> failCallback)
        {
            // The request starts only after the current frame has finished rendering.
            yield return new WaitForEndOfFrame();
            using (var webRequest = UnityWebRequestTexture.GetTexture(uri))
            {
                //协程执行等待直到收到响应
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.ProtocolError:
                    // Texture decoding errors count as failures here, unlike on the GET and POST
                    // paths.
                    case UnityWebRequest.Result.DataProcessingError:
                        failCallback?.Invoke((int)webRequest.responseCode, webRequest.error);
                        Debug.LogWarning("GetImage error:" + webRequest.error);
                        break;
                    default:
                        var texture2D = DownloadHandlerTexture.GetContent(webRequest);
                        callback?.Invoke(texture2D);
                        break;
                }
            }
        }

        #endregion

        #region Tool

        /// <summary>
        /// Each entry becomes a request header. An entry with a null or empty value is logged as an
        /// error and skipped, and the remaining entries are still set.
        /// </summary>
        private static void AddHeader(this UnityWebRequest request, Dictionary<string, string> headerDict)
        {
            if (request == null || CommonUtils.IsNullOrEmpty(headerDict))
            {
                return;
            }

            foreach (var key in headerDict.Keys)
            {
                if (CommonUtils.IsNullOrEmpty(headerDict[key]))
                {
                    Debug.LogError("Can not set null header！");
                }
                else
                {
                    request.SetRequestHeader(key, headerDict[key]);
                }
            }
        }

        /// <summary>
        /// Merges addDict into headerDict and keeps the caller's value where a key already exists.
        /// Example: {Content-Type: text/plain} merged with the JSON headers keeps text/plain and
        /// adds charset. With a null headerDict, addDict itself is returned, not a copy.
        /// </summary>
        private static Dictionary<string, string> AddHeader(this Dictionary<string, string> headerDict, Dictionary<string, string> addDict)
        {
            if (headerDict == null)
            {
                headerDict = addDict;
            }
            else
            {
                foreach (var item in addDict)
                {
                    if (!headerDict.ContainsKey(item.Key))
                    {
                        headerDict.Add(item.Key, item.Value);
                    }
                }
            }

            return headerDict;
        }

        /// <summary>
        /// 拼装url，附加查询参数
        /// </summary>
        private static string BuildUrl(string url, Dictionary<string, string> queryDict)
        {
            // A null dictionary leaves the URL unchanged, and an empty one appends nothing.
            if (queryDict == null) return url;

            var queryStr = new StringBuilder();
            var keys = queryDict.Keys;
            foreach (string key in keys)
            {
                if (queryStr.Length > 0) queryStr.Append("&");
                // Keys and values are percent-escaped and joined with '&' in dictionary order.
                // Example: {q: "a b", n: "1"} appends "q=a%20b&n=1". A null value makes
                // EscapeDataString throw.
                queryStr.Append(Uri.EscapeDataString(key)).Append("=").Append(Uri.EscapeDataString(queryDict[key]));
            }

            return url + queryStr;
        }

        #endregion
    }
}
