/*
 * Fetches the signed-in user's profile. SendRequest builds a GET to the OpenID server's profile
 * endpoint carrying the bearer token. The listener attached once in the constructor decodes the
 * reply and passes it to OnComplete.
 */
using Renvetra.Topaz.Unity.Utils;
using Assets.Renvetra.Topaz.Login.Models;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Central.Requests.Login
{
    public class GetProfileRequest
    {
        public UnityAction<ProfileDataModel> OnComplete;
        private OauthHttpRequest _request;

        public GetProfileRequest()
        {
            _request = new OauthHttpRequest();
            _request.OnRequestDone.AddListener(OnRequestCompleted);
        }

        public void SendRequest(string bearerToken)
        {
            string urlTarget = ServerApiUrl.Instance.OpenIdServerUrl + ServerApiUrl.Instance.GetUserProfile;

            _request
                .AddRequestUri(urlTarget)
                .AddContentType(OauthHttpRequest.HttpContentType.Form)
                .AddBearerToken(bearerToken)
                .AddMethod("GET");

            _request.Send();
        }

        /// <summary>
        /// The caller always gets a non-null model. A failed request and a body that decodes to
        /// null both yield an empty ProfileDataModel with sub null, so the two cases cannot be told
        /// apart from the result.
        /// </summary>
        private void OnRequestCompleted()
        {
            ProfileDataModel result;
            if (!_request.IsError)
            {
                Debug.Log("Get User Profile Success\n" + _request.Output);
                result = Renvetra.Topaz.Core.Utils.JsonUtility.Decode<ProfileDataModel>(_request.Output);
                if (result == null)
                {
                    Debug.LogWarning("User Profile Is Null");
                    result = new ProfileDataModel();
                }
            }
            else
            {
                Debug.LogError("Failed To Get User Profile");
                result = new ProfileDataModel();
            }

            if (OnComplete != null)
                OnComplete(result);
        }
    }
}
