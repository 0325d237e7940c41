// Stand-in for the engine's UnityEngine.Networking (UnityWebRequest, upload/download handlers) and the obsolete
// WWW class. Requests are real HTTP through one shared HttpClient, run on a background task; the main thread
// takes the outcome over when it next asks (isDone, a coroutine waiting on the operation, or the frame loop),
// never in the frame the request was sent.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// UnityWebRequest gathers a URL, method, headers and the upload handler's payload, and
    /// SendWebRequest turns them into one HttpRequestMessage; once sent, its handlers and headers
    /// can no longer be changed. Each sent request sits in a shared pending list until Poll copies
    /// the background outcome into responseCode, error and the download handler's bytes and
    /// encoding, then completes the request's async operation. Failed sends, timeouts and aborts
    /// all come back as network errors with a fixed message, while a status of 400 or more becomes
    /// an error of the form "HTTP/1.1 code reason". WWW sends its request as soon as it is
    /// constructed and only reads the result back.
    /// </summary>
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public string contentType { get; set; }
        /// <summary>
        /// This Dispose does nothing, so the payload stays on the handler; in Unity, disposing an
        /// upload handler frees its native buffer.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data == null ? null : (byte[])data.Clone(); }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        internal Encoding encoding;
        public bool isDone { get; internal set; }
        public string text { get { return received == null ? string.Empty : (encoding ?? Encoding.UTF8).GetString(received); } }
        /// <summary>
        /// This Dispose does nothing, so the received bytes and text stay readable afterwards; in
        /// Unity, disposing a download handler frees its native buffer.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal void Done() { Complete(); }
        public override bool isDone { get { webRequest.Poll(); return base.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            AllowAutoRedirect = true, MaxAutomaticRedirections = 32, UseCookies = false,
            AutomaticDecompression = DecompressionMethods.All,
        }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UploadHandler upload;
        DownloadHandler download;
        UnityWebRequestAsyncOperation operation;
        Task<Outcome> task;
        CancellationTokenSource cancel;
        int sentFrame;
        volatile bool aborted;
        Dictionary<string, string> responseHeaders;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; download = downloadHandler; upload = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        // The string is sent form-escaped as application/x-www-form-urlencoded, as the engine does.
        public static UnityWebRequest Post(string uri, string postData)
        {
            var up = new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWW.EscapeURL(postData)));
            up.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get { return upload; } set { NotSent(); upload = value; } }
        public DownloadHandler downloadHandler { get { return download; } set { NotSent(); download = value; } }

        public bool isDone { get { Poll(); return IsFinished; } }
        bool IsFinished { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return !isNetworkError && responseCode >= 400; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        void NotSent() { if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its properties cannot be changed"); }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a request header with a null value");
            NotSent();
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent. You cannot send it again; create a new one.");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            sentFrame = Time.frameCount;
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception e) { task = Task.FromResult(new Outcome { networkError = true, error = BadUrl(e) }); return Track(); }
            CancellationToken token = cancel.Token;
            task = Task.Run(() => Run(message, token));
            return Track();
        }

        UnityWebRequestAsyncOperation Track() { lock (pending) pending.Add(this); return operation; }

        // Called each frame by the engine loop (and by isDone): hands a finished outcome to the main thread.
        internal static void PollAll()
        {
            UnityWebRequest[] list;
            lock (pending) list = pending.ToArray();
            foreach (var r in list) r.Poll();
        }

        internal void Poll()
        {
            if (IsFinished || task == null || !task.IsCompleted || Time.frameCount == sentFrame) return;
            Outcome o = task.Status == TaskStatus.RanToCompletion ? task.Result : new Outcome { networkError = true, error = "Unknown Error" };
            responseCode = o.code;
            isNetworkError = o.networkError;
            responseHeaders = o.headers;
            error = o.networkError ? o.error : o.code >= 400 ? "HTTP/1.1 " + o.code + " " + o.reason : null;
            if (download != null) { download.received = o.body; download.encoding = o.encoding; download.isDone = true; }
            IsFinished = true;
            lock (pending) pending.Remove(this);
            operation.Done();
        }

        public void Dispose()
        {
            if (task != null && !task.IsCompleted) { aborted = true; cancel.Cancel(); }
            lock (pending) pending.Remove(this);
            if (upload != null) upload.Dispose();
            if (download != null) download.Dispose();
        }

        static string BadUrl(Exception e) { return e is UriFormatException || e is ArgumentException ? "Cannot resolve destination host" : "Unknown Error"; }

        HttpRequestMessage BuildMessage()
        {
            Uri uri = new Uri(url, UriKind.Absolute);
            var m = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), uri);
            byte[] body = upload == null ? null : upload.payload;
            bool contentHeaders = false;
            foreach (var h in headers) if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) contentHeaders = true;
            if (body != null || contentHeaders)
            {
                m.Content = new ByteArrayContent(body ?? new byte[0]);
                string type = upload != null && upload.contentType != null ? upload.contentType : "application/octet-stream";
                if (body != null) m.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            foreach (var h in headers)
            {
                if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    m.Content.Headers.Remove(h.Key);
                    m.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else m.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return m;
        }

        sealed class Outcome
        {
            public long code; public string reason; public byte[] body; public Encoding encoding;
            public Dictionary<string, string> headers; public bool networkError; public string error;
        }

        async Task<Outcome> Run(HttpRequestMessage message, CancellationToken token)
        {
            var o = new Outcome();
            try
            {
                using (message)
                using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    o.code = (long)response.StatusCode;
                    o.reason = string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase;
                    o.body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    o.headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers) o.headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) o.headers[h.Key] = string.Join(", ", h.Value);
                    string charset = response.Content.Headers.ContentType == null ? null : response.Content.Headers.ContentType.CharSet;
                    if (!string.IsNullOrEmpty(charset)) { try { o.encoding = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { } }
                }
            }
            catch (OperationCanceledException) { o.networkError = true; o.error = aborted ? "Request aborted" : "Request timeout"; o.code = 0; }
            catch (HttpRequestException e) { o.networkError = true; o.error = Describe(e); o.code = 0; }
            catch (Exception) { o.networkError = true; o.error = "Unknown Error"; o.code = 0; }
            return o;
        }

        static string Describe(HttpRequestException e)
        {
            var se = e.InnerException as SocketException;
            if (se != null && (se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.NoData || se.SocketErrorCode == SocketError.TryAgain))
                return "Cannot resolve destination host";
            if (se != null) return "Cannot connect to destination host";
            return "Unknown Error";
        }
    }
}

namespace UnityEngine
{
    // Obsolete engine class WWW, kept on top of UnityWebRequest; `yield return www` waits until it is done.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var up = postData == null ? null : new Networking.UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" };
            request = new Networking.UnityWebRequest(url, postData == null ? "GET" : "POST", new Networking.DownloadHandlerBuffer(), up);
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !request.isDone; } }
        public string text { get { return isDone ? request.downloadHandler.text : string.Empty; } }
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (request.isNetworkError) return request.error;
                if (request.responseCode >= 400) return request.error.Substring("HTTP/1.1 ".Length);
                return null;
            }
        }
        public void Dispose() { request.Dispose(); }

        // Query-string escaping: UTF-8 percent-encoding of all but A-Z a-z 0-9 - _ . ~, and '+' for a space
        // (decoded as a space by form/query decoders such as HttpUtility.ParseQueryString).
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return string.Empty;
            var sb = new StringBuilder();
            foreach (byte b in (e ?? Encoding.UTF8).GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
