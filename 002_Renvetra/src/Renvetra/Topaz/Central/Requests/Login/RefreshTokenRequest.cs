/*
 * Exchanges a refresh token for new tokens. SendRequest POSTs an OAuth 2.0 refresh_token grant
 * form to the OpenID server. The constructor-wired listener decodes the reply into a
 * ServerResponseAuthMessage for OnComplete.
 */
using Renvetra.Topaz.Login.Responses;
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Central.Requests.Login
{
    public class RefreshTokenRequest
    {
        private OauthHttpRequest _request;
        public UnityAction<ServerResponseAuthMessage> OnComplete;

        public RefreshTokenRequest()
        {
            _request = new OauthHttpRequest();
            _request.OnRequestDone.AddListener(OnRequestCompleted);
        }

        /// <summary>
        /// apiKey is sent as client_secret, and the current bearer token is also added through
        /// AddBearerToken, so callers pass both the old access token and the refresh token.
        /// </summary>
        public void SendRequest(string gameId, string apiKey, string bearerToken, string refreshToken)
        {
            string urlTarget = ServerApiUrl.Instance.OpenIdServerUrl + ServerApiUrl.Instance.RefreshToken;

            WWWForm form = new WWWForm();
            // grant_type must be refresh_token for the server to treat the refresh_token field
            // below as the credential. The four fields together form the standard refresh request.
            form.AddField("grant_type", "refresh_token");
            form.AddField("client_id", gameId);
            form.AddField("client_secret", apiKey);
            form.AddField("refresh_token", refreshToken);
            
            _request
                .AddRequestUri(urlTarget)
                .AddBearerToken(bearerToken)
                .AddContent(form)
                .AddContentType(OauthHttpRequest.HttpContentType.Form)
                .AddHeaders(_request.DefaultHeaderForm())
                .AddMethod("POST");

            _request.Send();
        }

        /// <summary>
        /// Same error mapping as guest login: 9000 for a failed request, 9001 for an undecodable body.
        /// </summary>
        private void OnRequestCompleted()
        {
            ServerResponseAuthMessage result;
            if (!_request.IsError)
            {
                // treat as success
                result = Renvetra.Topaz.Core.Utils.JsonUtility.Decode<ServerResponseAuthMessage>(_request.Output);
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

            if (OnComplete != null)
                OnComplete(result);
        }
    }
}
