/*
 * Android implementation of SSOListener. Init builds a JSON config from the OpenID discovery URL,
 * the client id, the redirect URI and the scopes, then creates an SSOListenerAndroid GameObject
 * that carries it and hooks ProcessCallback to its completion. ProcessCallback copies that
 * component's outcome flags and tokens and raises OnAuthorizationDone. Instance is a lazily
 * created singleton that all callers share.
 */
using Renvetra.Topaz.Unity.Utils;
using UnityEngine.Events;

namespace Renvetra.Topaz.Unity.Openid
{
    public class SSOAndroid : SSOListener
    {
        private static SSOAndroid instance;

        internal static SSOAndroid Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SSOAndroid();
                }

                return instance;
            }
        }

        private SSOListenerAndroid _monoScript;

        public SSOAndroid()
        {
            
        }

        public override void Init(string clientId, string redirectURI, string scopes)
        {
            var openId = ServerApiUrl.Instance.OpenIdServerUrl + ServerApiUrl.Instance.OpenIDConfig;
            // With the default scope passed by UserManager.Auth, the result is "openid games
            // profile offline_access".
            scopes = "openid games " + scopes;
            var httpsRequired = openId.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase);

            var config = "{\n" +
                "\"client_id\": \"" + clientId + "\",\n" +
                "\"redirect_uri\": \"" + redirectURI + "\",\n" +
                "\"authorization_scope\": \"" + scopes + "\",\n" +
                "\"discovery_uri\": \"" + openId + "\",\n" +
                "\"authorization_endpoint_uri\": \"\",\n" +
                "\"token_endpoint_uri\": \"\",\n" +
                "\"registration_endpoint_uri\": \"\",\n" +
                "\"https_required\": " + (httpsRequired ? "true" : "false") + "\n" +
                "}";

            // Each Init creates a fresh GameObject and replaces _monoScript. That component
            // destroys itself after reporting, so each authorization attempt uses one component.
            _monoScript = new UnityEngine.GameObject("SSOAndroid").AddComponent<SSOListenerAndroid>();
            _monoScript._configString = config;
            _monoScript.enabled = true;
            _monoScript.OnProcessDone.AddListener(ProcessCallback);
        }

        internal void ProcessCallback()
        {
            // The previous attempt's results are reset before the new ones are read, so stale
            // tokens or flags cannot carry over.
            IsCanceled = IsTimeOut = IsError = false;
            AccessToken = RefreshToken = null;
            // Tokens are copied only when both are present; otherwise none are held.
            if (!_monoScript.IsCanceled && !_monoScript.IsError && !string.IsNullOrEmpty(_monoScript.AccessToken) && !string.IsNullOrEmpty(_monoScript.RefreshToken))
            {
                UnityEngine.Debug.Log("AFTER LOGIN access token received");
                AccessToken = _monoScript.AccessToken;
                RefreshToken = _monoScript.RefreshToken;
            }

            IsCanceled = _monoScript.IsCanceled;
            IsError = _monoScript.IsError;
            IsTimeOut = _monoScript.IsTimeOut;

            OnAuthorizationDone.Invoke();
        }
    }
}
