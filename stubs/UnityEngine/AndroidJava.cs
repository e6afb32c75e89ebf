// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (the engine and Android are not on this
// machine): there is no Java side, so calls do nothing and reads return the type's default, except for a plain
// device and the Renvetra ID sign-in plug-in. The device is on Android 9 (Build$VERSION.SDK_INT 28); its
// activity's connectivity service has an active, connected network unless Application.internetReachability is
// NotReachable (then getActiveNetworkInfo answers null). The sign-in plug-in (com.renvetra.onyx.Renvetra)
// answers the listener object that "create" named, on a later frame, by SendMessage: "init" reads the discovery
// document, "authorize" signs in the account that the user types in the sign-in page (setting
// UNITY_SSO_ACCOUNT, "name:password", default "reader@mail.example:reader"; "cancel" backs out of the page) at
// the token endpoint of the OpenID server.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string SignInPlugin = "com.renvetra.onyx.Renvetra";
        private static string _listener, _clientId, _scope, _tokenEndpoint;
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (_className != SignInPlugin) return;
            if (methodName == "init") Answer(Init((string)args[0]));
            else if (methodName == "authorize") Answer(Authorize());
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object answer = null;
            if (methodName == "getSystemService") answer = new AndroidJavaObject("android.net.ConnectivityManager");
            else if (methodName == "getActiveNetworkInfo" && Application.internetReachability != NetworkReachability.NotReachable) answer = new AndroidJavaObject("android.net.NetworkInfo");
            else if (methodName == "isConnectedOrConnecting") answer = true;
            return answer is T ? (T)answer : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (_className == SignInPlugin && methodName == "create") _listener = (string)args[0];
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return _className == SignInPlugin && methodName == "getInstance" ? (T)(object)this : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            object answer = fieldName == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")
                : fieldName == "CONNECTIVITY_SERVICE" ? "connectivity" : fieldName == "SDK_INT" ? (object)28 : null;
            return answer is T ? (T)answer : default(T);
        }
        public void Dispose() { }

        /// <summary>The plug-in works apart from the frame; its answers arrive on the listener's later frames.</summary>
        private static void Answer(IEnumerator answer)
        {
            GameObject listener = GameObject.Find(_listener);
            if (listener != null) listener.GetComponent<MonoBehaviour>().StartCoroutine(answer);
        }

        private static void Send(string method, string arg = null)
        {
            GameObject listener = GameObject.Find(_listener);
            if (listener != null) listener.SendMessage(method, arg);
        }

        private static IEnumerator Init(string config)
        {
            yield return null;
            JObject c = JObject.Parse(config);
            _clientId = (string)c["client_id"];
            _scope = (string)c["authorization_scope"];
            var www = new WWW((string)c["discovery_uri"]);
            yield return www;
            if (www.error != null) { Send("InternalOnError", www.error); yield break; }
            _tokenEndpoint = (string)JObject.Parse(www.text)["token_endpoint"];
            Send("InternalOnInitialized");
        }

        private static IEnumerator Authorize()
        {
            yield return null;
            string[] account = (Environment.GetEnvironmentVariable("UNITY_SSO_ACCOUNT") ?? "reader@mail.example:reader").Split(new[] { ':' }, 2);
            if (account.Length < 2) { Send("InternalOnCanceled"); yield break; }
            var form = new WWWForm();
            form.AddField("grant_type", "password");
            form.AddField("client_id", _clientId);
            form.AddField("scope", _scope);
            form.AddField("username", account[0]);
            form.AddField("password", account[1]);
            var www = new WWW(_tokenEndpoint, form.data, new Dictionary<string, string> { { "Content-Type", form.contentType } });
            yield return www;
            if (www.error != null) { Send("InternalOnAuthFailed", www.error + " " + www.text); yield break; }
            JObject t = JObject.Parse(www.text);
            long expiry = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds + (long)t["expires_in"] * 1000;
            Send("InternalOnAuthorized", t["access_token"] + "|" + expiry + "|" + t["refresh_token"] + "|" + t["id_token"]);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
