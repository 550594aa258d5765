// Stand-in for UnityEngine.Networking's UnityWebRequest (Unity is not available here): real HTTP through
// one shared HttpClient on a Task. SendWebRequest returns an AsyncOperation whose pending Task the player
// loop waits on, so a coroutine that yields it resumes with the response in hand.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        byte[] received = new byte[0];

        internal void Receive(byte[] body) { received = body ?? new byte[0]; isDone = true; }

        public bool isDone { get; private set; }
        /// <summary>The body received so far (all of it once the request is done), also for HTTP error statuses.</summary>
        public byte[] data { get { return GetData(); } }
        /// <summary>The body as UTF-8 text.</summary>
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return (byte[])received.Clone(); }
        protected virtual string GetText() { return WWW.Decode(received); }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload == null ? null : (byte[])payload.Clone(); } }
        /// <summary>Sent as the Content-Type unless the request sets that header itself; none means application/octet-stream.</summary>
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data == null ? null : (byte[])data.Clone(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>
    /// isNetworkError: no HTTP response (bad URL, connection failure, timeout, abort) with error saying which.
    /// isHttpError: a response with status 400 or more; error is its status line and the body is kept.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";
        public const string kHttpVerbHEAD = "HEAD";

        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource abort = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile WebTransport.Response response;
        string requestUrl, requestMethod = kHttpVerbGET;
        int timeoutSeconds;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        /// <summary>Sends postData URL-encoded as a form body (application/x-www-form-urlencoded), as Unity does.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var body = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData ?? ""));
            var upload = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        bool Sent { get { return operation != null; } }
        void CheckNotSent(string what) { if (Sent) throw new InvalidOperationException(what + " cannot be changed after the UnityWebRequest has been sent"); }

        public string url { get { return requestUrl; } set { CheckNotSent("URL"); requestUrl = value; } }
        public string method
        {
            get { return requestMethod; }
            set
            {
                CheckNotSent("Method");
                if (string.IsNullOrEmpty(value)) throw new ArgumentException("Cannot set a UnityWebRequest's method to an empty or null string");
                requestMethod = value.ToUpperInvariant();
            }
        }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds before the request is abandoned as a network error; 0 means no limit.</summary>
        public int timeout { get { return timeoutSeconds; } set { timeoutSeconds = Math.Max(0, value); } }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool isDone
        {
            get
            {
                if (response == null) return false;
                if (operation != null) { var _ = operation.isDone; }
                return true;
            }
        }
        public bool isNetworkError { get { return response != null && response.networkError != null; } }
        public bool isHttpError { get { return response != null && response.networkError == null && response.status >= 400; } }
        public long responseCode { get { return response == null ? -1 : response.status; } }
        public string error
        {
            get
            {
                var r = response;
                if (r == null) return null;
                if (r.networkError != null) return r.networkError;
                return r.status >= 400 ? "HTTP/1.1 " + r.status + " " + r.reason : null;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null value");
            CheckNotSent("Request headers");
            headers[name] = value;
        }
        public string GetRequestHeader(string name) { return headers.TryGetValue(name, out var v) ? v : null; }
        public string GetResponseHeader(string name) { var r = response; return r != null && r.headers.TryGetValue(name, out var v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders()
        {
            var r = response;
            return r == null ? null : new Dictionary<string, string>(r.headers, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Starts the request; the returned operation is done when the response (or failure) is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be changed");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            byte[] body = uploadHandler?.payload;
            string contentType = uploadHandler == null ? null : uploadHandler.contentType ?? "application/octet-stream";
            var sendHeaders = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            var download = downloadHandler;
            string m = method, u = url;
            int limit = timeoutSeconds;
            operation.pending = Task.Run(async () =>
            {
                var r = await WebTransport.Send(m, u, sendHeaders, body, contentType, limit, abort.Token).ConfigureAwait(false);
                if (m == kHttpVerbHEAD) r.body = new byte[0];
                download?.Receive(r.body);
                response = r;
            });
            return operation;
        }

        /// <summary>Stops a request in flight; it ends as a network error "Request aborted".</summary>
        public void Abort() { if (response == null) abort.Cancel(); }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}
