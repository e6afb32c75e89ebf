// Stand-in for UnityEngine.Networking (the engine is not on this machine): UnityWebRequest and its
// handlers do real HTTP on HttpWebRequest on the thread pool; file:// URLs read the local file at once.
// UNITY_URL_MAP ("from=to;from=to") rewrites the start of every URL that UnityWebRequest and WWW request;
// the frame loop waits for open requests between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Rewrites the start of a URL by the UNITY_URL_MAP setting, longest matching prefix first.</summary>
    internal static class UrlMap
    {
        public static string Rewrite(string url)
        {
            var pairs = (Environment.GetEnvironmentVariable("UNITY_URL_MAP") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && p[0].Length > 0);
            var hit = pairs.Where(p => url.StartsWith(p[0], StringComparison.Ordinal))
                .OrderByDescending(p => p[0].Length).FirstOrDefault();
            return hit == null ? url : hit[1] + url.Substring(hit[0].Length);
        }
    }

    /// <summary>One request, shared by UnityWebRequest and WWW; the worker thread sets the volatile done flag last.</summary>
    internal sealed class WebFetch
    {
        private volatile bool _done;
        private long _received, _total = -1;
        public byte[] bytes = new byte[0];
        public long status;
        public string error;
        public bool networkError;
        public readonly bool isFile;

        public bool done { get { return _done; } }
        public float progress
        {
            get { return _done ? 1f : _total > 0 ? (float)Interlocked.Read(ref _received) / _total : 0f; }
        }

        public WebFetch(string url, string method, byte[] body, IEnumerable<KeyValuePair<string, string>> headers)
        {
            url = UrlMap.Rewrite(url ?? "");
            isFile = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
            if (isFile)
            {
                // file:///C:/x, file:///abs/x and file:////abs/x all name the same local file.
                string path = url.Substring(7);
                path = path.Length > 2 && path[2] == ':' ? path.TrimStart('/') : "/" + path.TrimStart('/');
                try { bytes = File.ReadAllBytes(path); status = 200; }
                catch (Exception e) { networkError = true; error = "Cannot open file: " + e.Message; }
                _done = true;
                return;
            }
            var list = headers == null ? new List<KeyValuePair<string, string>>() : headers.ToList();
            ThreadPool.QueueUserWorkItem(_ => Run(url, method, body, list));
            EngineLoop.AddPending(() => _done);
        }

        private void Run(string url, string method, byte[] body, List<KeyValuePair<string, string>> headers)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = method;
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                    else req.Headers[h.Key] = h.Value;
                }
                if (body != null)
                {
                    req.ContentLength = body.Length;
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse) { resp = (HttpWebResponse)e.Response; }
                using (resp)
                using (var stream = resp.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    status = (long)resp.StatusCode;
                    if (status >= 400) error = "HTTP/1.1 " + status + " " + resp.StatusDescription;
                    _total = resp.ContentLength;
                    var buffer = new byte[16384];
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, n);
                        Interlocked.Add(ref _received, n);
                    }
                    bytes = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                networkError = true;
                error = e is WebException we && we.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host" : e.Message;
            }
            _done = true;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string _url;
        private readonly string _method = "GET";
        private WebFetch _fetch;
        private UnityWebRequestAsyncOperation _operation;

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method) { _url = url; _method = method; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, "DELETE"); }

        /// <summary>The string is URL-encoded and sent as a form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            return Post(uri, Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? "")), "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return Post(uri, formData.data, formData.contentType); }

        private static UnityWebRequest Post(string uri, byte[] body, string contentType)
        {
            var upload = new UploadHandlerRaw(body) { contentType = contentType };
            return new UnityWebRequest(uri, "POST") { uploadHandler = upload, downloadHandler = new DownloadHandlerBuffer() };
        }

        public void SetRequestHeader(string name, string value) { _headers[name] = value; }

        /// <summary>Starts the request once; later calls return the same operation. Set headers win over the upload's content type.</summary>
        public UnityWebRequestAsyncOperation Send()
        {
            if (_operation != null) return _operation;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (uploadHandler != null && uploadHandler.contentType != null) headers["Content-Type"] = uploadHandler.contentType;
            foreach (var h in _headers) headers[h.Key] = h.Value;
            _fetch = new WebFetch(_url, _method, uploadHandler == null ? null : uploadHandler.data, headers);
            if (downloadHandler != null) downloadHandler.fetch = _fetch;
            return _operation = new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone { get { return _fetch != null && _fetch.done; } }
        /// <summary>True after a connection or file failure; an HTTP error status is not one (its text is in error).</summary>
        public bool isError { get { return isDone && _fetch.networkError; } }
        public string error { get { return isDone ? _fetch.error : null; } }
        /// <summary>The HTTP status once answered (200 for a read file); 0 before that and after a connection failure.</summary>
        public long responseCode { get { return isDone ? _fetch.status : 0; } }
        public float downloadProgress { get { return _fetch == null ? 0f : _fetch.progress; } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest _request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { _request = request; }
        public override bool isDone { get { return _request != null && _request.isDone; } }
        public override float progress { get { return _request == null ? 0f : _request.downloadProgress; } }
    }

    public class UploadHandler
    {
        internal byte[] data;
        internal string contentType;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal WebFetch fetch;
        public byte[] data { get { return fetch != null && fetch.done ? fetch.bytes : null; } }
        /// <summary>
        /// Always decodes as UTF-8, whereas Unity's handler uses the charset named in the
        /// response's Content-Type and falls back to UTF-8 only when none is given.
        /// </summary>
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
