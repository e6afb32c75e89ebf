/*
 * Requests a guest login. SendRequest POSTs a form carrying only client_id to the OpenID server's
 * guest endpoint. The completion listener wired in the constructor turns the reply into a
 * ServerResponseAuthMessage for OnComplete.
 */
using Renvetra.Topaz.Login.Responses;
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Central.Requests.Login
{
    public class LoginGuestRequest
    {
        private OauthHttpRequest _request;
        public UnityAction<ServerResponseAuthMessage> OnComplete;

        public LoginGuestRequest()
        {
            _request = new OauthHttpRequest();
            // Subscribed once per instance; every SendRequest call on this object reuses the same
            // OauthHttpRequest.
            _request.OnRequestDone.AddListener(OnRequestCompleted);
        }

        public void SendRequest(string gameId)
        {
            string urlTarget = ServerApiUrl.Instance.OpenIdServerUrl + ServerApiUrl.Instance.GuestLogin;

            WWWForm form = new WWWForm();
            form.AddField("client_id", gameId);

            // The form becomes the body, sent with the form content type and the request's default
            // form headers.
            _request
                .AddRequestUri(urlTarget)
                .AddContent(form)
                .AddContentType(OauthHttpRequest.HttpContentType.Form)
                .AddHeaders(_request.DefaultHeaderForm())
                .AddMethod("POST");

            _request.Send();
        }

        /// <summary>
        /// 9000 marks a failed request and 9001 a reply that could not be decoded, so the caller
        /// always gets a non-null result.
        /// </summary>
        private void OnRequestCompleted()
        {
            ServerResponseAuthMessage result;
            if (!_request.IsError)
            {
                // treat as success
                result = Renvetra.Topaz.Core.Utils.JsonUtility.Decode<ServerResponseAuthMessage>(_request.Output);
                // A request that did not fail but has an undecodable body still produces an error
                // result rather than passing null on.
                if (result == null)
                {
                    result = new ServerResponseAuthMessage();
                    result.ErrorCode = 9001;
                }
            }
            else
            {
                result = new ServerResponseAuthMessage();
                result.ErrorCode = 9000;
            }

            // Without a subscriber the result is dropped silently.
            if (OnComplete != null)
                OnComplete(result);
        }
    }
}
