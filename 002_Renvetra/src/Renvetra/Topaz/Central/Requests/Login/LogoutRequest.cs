/*
 * Calls the OpenID server's logout endpoint with a plain GET and reports the outcome to OnComplete
 * as a ServerResponseMessage built from the request's error flag alone.
 */
using Renvetra.Topaz.Unity.Responses;
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Central.Requests.Login
{
    /// <summary>
    /// Logout call; any reply that is not an error counts as success with no body parsed.
    /// </summary>
    public class LogoutRequest
    {
        public UnityAction<ServerResponseMessage> OnComplete;
        private OauthHttpRequest _request;

        public LogoutRequest()
        {
            _request = new OauthHttpRequest();
            _request.OnRequestDone.AddListener(OnRequestCompleted);
        }

        public void SendRequest()
        {
            string urlTarget = ServerApiUrl.Instance.OpenIdServerUrl + ServerApiUrl.Instance.Logout;

            // Only URI, content type and method are set; no bearer token or form is attached here.
            _request
                .AddRequestUri(urlTarget)
                .AddContentType(OauthHttpRequest.HttpContentType.Form)
                .AddMethod("GET");

            _request.Send();
        }

        private void OnRequestCompleted()
        {
            // ErrorCode is 0 (IsSuccess true) when the request did not fail, and 9000 otherwise.
            ServerResponseMessage result;
            if (!_request.IsError)
            {
                // treat as success
                result = new ServerResponseMessage()
                {
                    ErrorCode = 0
                };
            }
            else
            {
                result = new ServerResponseMessage();
                result.ErrorCode = 9000;
            }

            // OnComplete may be null, in which case the result is discarded.
            if (OnComplete != null)
                OnComplete(result);
        }
    }
}
