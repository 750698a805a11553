// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP through System.Net.Http, finishing on the frame loop's main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.Internal;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";

        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private UnityWebRequestAsyncOperation operation;
        private CancellationTokenSource abort;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds before the request is given up; 0 means no limit.</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        /// <summary>
        /// Jumps from 0 to 1 only when the request is done, with no values in between; Unity
        /// reports the fraction of the body received so far.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method) { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        /// <summary>A url-encoded form post of the string, as Unity sends it.</summary>
        public static UnityWebRequest Post(string uri, string postData) =>
            Post(uri, Uri.EscapeDataString(postData ?? ""), "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" });
            foreach (var h in formData.headers) request.SetRequestHeader(h.Key, h.Value);
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with no name.");
            headers[name] = value ?? throw new ArgumentException("Cannot set a request header with a null value.");
        }

        public string GetRequestHeader(string name) => headers.TryGetValue(name, out var v) ? v : null;

        /// <summary>Starts the request on a worker; its outcome is applied on the main loop's next pass after the response.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            operation = new UnityWebRequestAsyncOperation(this);
            abort = new CancellationTokenSource();
            if (timeout > 0) abort.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception e)
            {
                Finish(0, null, Result.ConnectionError, e.Message);
                return operation;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await Client.SendAsync(message, abort.Token).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        int code = (int)response.StatusCode;
                        bool ok = code < 400;
                        string err = ok ? null : $"HTTP/{response.Version} {code} {response.ReasonPhrase}";
                        LoopRunner.Post(LoopPhase.EarlyUpdate, () => Finish(code, body, ok ? Result.Success : Result.ProtocolError, err));
                    }
                }
                catch (OperationCanceledException)
                {
                    LoopRunner.Post(LoopPhase.EarlyUpdate, () => Finish(0, null, Result.ConnectionError, isDone ? "Request aborted" : "Request timeout"));
                }
                catch (Exception e)
                {
                    string msg = e.InnerException?.Message ?? e.Message;
                    LoopRunner.Post(LoopPhase.EarlyUpdate, () => Finish(0, null, Result.ConnectionError, "Cannot connect to destination host: " + msg));
                }
                finally { message.Dispose(); }
            });
            return operation;
        }

        private HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), new Uri(url));
            string contentType = null;
            foreach (var h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                contentType ??= uploadHandler.contentType ?? "application/octet-stream";
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            return message;
        }

        private void Finish(long code, byte[] body, Result outcome, string err)
        {
            if (isDone) return;
            responseCode = code;
            if (body != null) downloadHandler?.Receive(body);
            if (outcome == Result.Success && downloadHandler != null && !downloadHandler.Complete())
            {
                outcome = Result.DataProcessingError;
                err = downloadHandler.error;
            }
            result = outcome;
            error = err;
            isDone = true;
            operation.Finish();
        }

        public void Abort()
        {
            if (isDone) return;
            abort?.Cancel();
            Finish(0, null, Result.ConnectionError, "Request aborted");
        }

        public void Dispose()
        {
            abort?.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }

    /// <summary>Returned by SendWebRequest: yield it in a coroutine or await it; done when the response has been applied.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        internal void Finish() => Complete();
    }
}
