/*
 * Base for platform sign-in flows: it holds the outcome flags and tokens of the last attempt and
 * OnAuthorizationDone, which fires when an attempt ends.
 */
using UnityEngine.Events;

namespace Renvetra.Topaz.Unity.Openid
{
    public abstract class SSOListener
    {
        public bool IsError = false;
        public bool IsCanceled = false;
        public bool IsTimeOut = false;

        public UnityEvent OnAuthorizationDone = new UnityEvent();

        public string AccessToken;
        public string RefreshToken;

        public abstract void Init(string clientId, string redirectURI, string scopes);
    }
}
