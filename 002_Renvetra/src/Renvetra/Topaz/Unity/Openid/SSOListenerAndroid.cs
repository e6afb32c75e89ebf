/*
 * MonoBehaviour that bridges Unity and a native Android auth plugin. _configString must be set
 * before Start, which creates the plugin under this GameObject's name and initializes it with the
 * config. The public Internal* methods receive the plugin's results. Each outcome that ends the
 * attempt sets its flags, destroys this object and then raises OnProcessDone. Update limits only
 * the wait for the plugin's initialization to about 30 seconds.
 */
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Unity.Openid
{
    public class SSOListenerAndroid : MonoBehaviour
    {
        AndroidJavaClass _class;

        /// <summary>
        /// The singleton is fetched again from the static getInstance on every access.
        /// </summary>
        private AndroidJavaObject JavaInstance => _class.CallStatic<AndroidJavaObject>("getInstance");

        public bool IsError, IsCanceled, IsLogout, IsTimeOut;
        public string ErrorMessage, AuthMessage, AccessToken, RefreshToken, State;
        public UnityEvent OnProcessDone = new UnityEvent();

        private float _timeoutTime = 0;
        private bool _waitingBrowser = false;

        internal string _configString;

        public SSOListenerAndroid()
        {
        }

        void Start()
        {
            _class = new AndroidJavaClass("com.renvetra.onyx.Renvetra");

            DontDestroyOnLoad(this.gameObject);

            Debug.Log(_configString);

            _class.CallStatic("create", name);
            JavaInstance.Call("init", _configString);

            // The flags are cleared and the initialization timeout starts counting.
            IsError = IsCanceled = IsTimeOut = IsLogout = false;
            _waitingBrowser = true;
        }

        void Update()
        {
            // Time accumulates only while waiting. At 60 fps this means about 1800 frames before
            // _timeoutTime exceeds 30 and the next frame reports a timeout. The counter never
            // resets, but each attempt gets a new object.
            if (_waitingBrowser && _timeoutTime <= 30)
            {
                _timeoutTime += Time.deltaTime;
            }
            else if (_waitingBrowser)
            {
                _waitingBrowser = false;
                IsTimeOut = true;

                // Unity's Destroy is deferred to the end of the frame, so OnProcessDone listeners
                // can still read this component's fields.
                Destroy(gameObject);
                OnProcessDone.Invoke();
            }
        }

        public void ShowAlertWithAttributes(string title, string message, string buttonTitle, string cancelButtonTitle)
        {
            Debug.Log($"ShowAlertWithAttributes");
            JavaInstance.Call("showAlertWithAttributes", title, message, buttonTitle, cancelButtonTitle);
            AuthMessage = $"PluginTest.ShowAlertWithAttributes(`{title}`, `{message}`, `{buttonTitle}`, `{cancelButtonTitle}`, )";
        }

        public void AlertDidFinishWithResult(string buttonName)
        {
            Debug.Log("AlertDidFinishWithResult");
            Debug.Log($"Callback from java:{buttonName}");
        }

        public void InternalOnInitialized()
        {
            Debug.Log("Plugin Initialized");
            // Stops the timeout, so the authorize step that follows has no time limit.
            _waitingBrowser = false;
            JavaInstance.Call("authorize");
        }

        public void InternalOnError(string error)
        {
            Debug.Log("InternalOnError");
            Debug.LogError($"Plugin Initiation Error:\n{error}");
            ErrorMessage = $"Plugin Initiation Error:\n{error}";
            IsError = true;
            Destroy(gameObject);
            OnProcessDone.Invoke();
        }

        public void InternalOnCanceled()
        {
            Debug.Log("InternalOnCanceled");
            ErrorMessage = $"Authorization cancelled";
            IsCanceled = true;
            Debug.LogWarning(AuthMessage);
            Destroy(gameObject);
            OnProcessDone.Invoke();
        }

        public void InternalOnAuthorized(string data)
        {
            Debug.Log("InternalOnAuthorized");
            string[] arr = data.Split('|');
            // data must hold at least four '|'-separated fields: access token, expiry in
            // milliseconds since 1970-01-01, refresh token and ID token. Fewer fields throw before
            // OnProcessDone is raised. Example: "a|1000|r|i" gives AccessToken "a" and
            // RefreshToken "r".
            AuthMessage = $"User authorized.\n\nAccess Token: {arr[0]}\n\nExpire at: {new System.DateTime(1970, 1, 1).AddMilliseconds(long.Parse(arr[1])).ToLocalTime()}\n\nRefresh Token: {arr[2]}\n\nID Token: {arr[3]}";
            AccessToken = arr[0];
            RefreshToken = arr[2];
            Debug.Log("User authorized.");
            Destroy(gameObject);
            OnProcessDone.Invoke();
        }

        /// <summary>
        /// These two handlers only record information and do not end the attempt.
        /// </summary>
        public void InternalOnUserInfo(string userInfo)
        {
            Debug.Log("InternalOnUserInfo");
            AuthMessage = userInfo;
        }

        public void InternalOnStateChanged(string state)
        {
            Debug.Log("InternalOnStateChanged");
            State = state;
        }

        public void InternalOnAuthFailed(string error)
        {
            Debug.Log("InternalOnAuthFailed");
            ErrorMessage = $"Authorization Failed:\n{error}";
            IsError = true;
            Debug.LogError(ErrorMessage);
            Destroy(gameObject);
            OnProcessDone.Invoke();
        }

        /// <summary>
        /// Sign-out also ends the attempt, with IsLogout set and the token fields unchanged.
        /// </summary>
        public void InternalOnSignOut()
        {
            Debug.Log("InternalOnSignOut");
            IsLogout = true;
            Destroy(gameObject);
            OnProcessDone.Invoke();
        }
    }
}
