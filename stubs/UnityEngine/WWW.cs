// Stand-in for UnityEngine.WWW and WWWForm (the engine is not on this machine): WWW runs one real
// request through the same worker as UnityWebRequest (URL map included) and is waited on as a yield
// instruction; WWWForm builds an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly WebFetch _fetch;

        public WWW(string url) { _fetch = new WebFetch(url, "GET", null, null); }

        /// <summary>With post data the request is a POST.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _fetch = new WebFetch(url, postData == null ? "GET" : "POST", postData, headers);
        }

        public override bool keepWaiting { get { return !_fetch.done; } }

        /// <summary>Null until done and on success; "404 Not Found" style for an HTTP error status.</summary>
        public string error
        {
            get
            {
                if (!_fetch.done) return null;
                return _fetch.error != null && !_fetch.networkError ? _fetch.error.Substring("HTTP/1.1 ".Length) : _fetch.error;
            }
        }

        /// <summary>Read before the download ends, it is empty (Unity logs the same mistake).</summary>
        public byte[] bytes { get { return _fetch.done ? _fetch.bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public AudioClip GetAudioClip() { return AudioClip.FromOgg(bytes); }

        /// <summary>Nothing to release: the worker ends on its own.</summary>
        public void Dispose() { }

        /// <summary>Letters, digits and "-_." stay; a space becomes '+'; other UTF-8 bytes become %xx.</summary>
        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (char.IsLetterOrDigit(c) && b < 128 || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public class WWWForm
    {
        private readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0) _body.Append('&');
            _body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }

        /// <summary>Only the upload calls, which nothing in the project reaches, add files; multipart is not stood in.</summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            throw new NotSupportedException("WWWForm stand-in: multipart file upload is not stood in.");
        }

        internal byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
        internal string contentType { get { return "application/x-www-form-urlencoded"; } }
    }
}
