/*
 * Keeps the player's login state: bearer and refresh tokens held in fields and mirrored to
 * PlayerPrefs, status flags, and a cached profile. Init restores a session saved earlier,
 * refreshes it at once and schedules a recurring _checkRefreshToken job on Topaz.Instance._cron.
 * Guest login, SSO completion and each successful refresh store new tokens and re-create that job,
 * while Logout clears the tokens, the prefs and the job. Auth wires the shared SSOAndroid listener
 * so that its result arrives in AfterSSOLogin, which raises OnAuthorizationComplete.
 */
using System;
using Renvetra.Topaz.Unity.Openid;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Scripting;
using Renvetra.Topaz.Unity.Utils;
using Renvetra.Topaz.Unity.Responses;
using Renvetra.Topaz.Central.Requests.Login;
using Renvetra.Topaz.Login.Responses;
using Renvetra.Topaz.Unity.Analytics;
using Assets.Renvetra.Topaz.Login.Models;
using Newtonsoft.Json;

namespace Renvetra.Topaz.Unity.Managers
{
	[Serializable]
    public class UserManager
    {
        private SSOListener listener;

        /// <summary>
        /// Init treats a non-empty value under the bearer-token key as a saved session.
        /// </summary>
        private const string KEY_BEARER_TOKEN = "gems-bearer-token";
        private const string KEY_USER_ID = "gems-userid";
        public string BearerToken = string.Empty;
        private const string KEY_REFRESH_TOKEN = "gems-refresh-token";
        public string RefreshToken = string.Empty;

        /// <summary>
        /// This flag gates GetToken and Logout, which act only when it is true, and GuestLogin,
        /// which acts only when it is false.
        /// </summary>
        public bool IsAuthenticated = false;
        /// <summary>
        /// These three flags are copied from the SSO listener in AfterSSOLogin only. Guest login
        /// and token refresh leave them as they are.
        /// </summary>
        public bool IsCanceled = false;
        public bool IsTimeOut = false;
        public bool IsError = false;

        public UnityEvent OnAuthorizationComplete = new UnityEvent();
        public UnityEvent OnLogoutComplete = new UnityEvent();

        public ProfileData UserProfile = new ProfileData();

        /// <summary>
        /// Every place that schedules a new refresh job first destroys the job held here, which
        /// keeps a single live refresh job per manager.
        /// </summary>
        private Coroutine _refreshTokenRoutine;

        internal UserManager()
        {
        }

        /// <summary>
        /// Restores the session with no network round trip, setting IsAuthenticated before
        /// GetToken, because GetToken refuses to run otherwise.
        /// </summary>
        internal void Init()
        {
            string bearerToken = PlayerPrefs.GetString(KEY_BEARER_TOKEN, string.Empty);
            if (bearerToken.Length > 0)
            {
                BearerToken = bearerToken;
                RefreshToken = PlayerPrefs.GetString(KEY_REFRESH_TOKEN, string.Empty);
                IsAuthenticated = true;
                GetToken(Topaz.GameId, Topaz.ClientSecretKey, BearerToken, RefreshToken);
                
                if (_refreshTokenRoutine != null)
                    Topaz.Instance._cron.DestroyCron(_refreshTokenRoutine);
                _refreshTokenRoutine = Topaz.Instance._cron.CreateCron(_checkRefreshToken, 3000, -1, false);

                GetProfileData();
            }
            else
            {
                // With no saved bearer token, the stored user id is cleared too, so it cannot be
                // paired with a later login.
                IsAuthenticated = false;
                PlayerPrefs.DeleteKey(KEY_BEARER_TOKEN);
                PlayerPrefs.DeleteKey(KEY_USER_ID);
            }
        }

        /// <summary>
        /// Sends a refresh with the given tokens. On a non-empty access token, both tokens are
        /// replaced in the fields and in PlayerPrefs and the job is re-scheduled. An empty token
        /// only logs, so the old tokens and IsAuthenticated stay as they were. status is set only
        /// inside the callback, so it reads true on return only if that callback has already run.
        /// </summary>
        private bool GetToken(string gameId, string apiKey, string bearerToken, string refreshToken)
        {
            bool status = false;
            if (IsAuthenticated)
            {
                RefreshTokenRequest request = new RefreshTokenRequest();
                request.OnComplete += (ServerResponseAuthMessage response) =>
                {
                    if (!string.IsNullOrEmpty(response.AccessToken))
                    {
                        BearerToken = response.AccessToken;
                        RefreshToken = response.RefreshToken;
                        PlayerPrefs.SetString(KEY_BEARER_TOKEN, BearerToken);
                        PlayerPrefs.SetString(KEY_REFRESH_TOKEN, RefreshToken);
    
                        Debug.Log("Token Successfully Refreshed");
    
                        if (_refreshTokenRoutine != null)
                            Topaz.Instance._cron.DestroyCron(_refreshTokenRoutine);
                        _refreshTokenRoutine = Topaz.Instance._cron.CreateCron(_checkRefreshToken, 3000, -1, false);
                        status = true;
                    }
                    else
                    {
                        Debug.LogError(string.Format("Refresh Token Failed: {0}", response.ErrorCode));
                    }
                };
                request.SendRequest(gameId, apiKey, bearerToken, refreshToken);
            }
            else
            {
                Debug.LogError("User not authenticated");
            }

            return status;
        }

        /// <summary>
        /// Success here is ErrorCode 0, while a refresh checks for a non-empty access token
        /// instead. On failure, result is never invoked. The analytics login event is sent as soon
        /// as the request is issued, whatever the outcome.
        /// </summary>
        public void GuestLogin(UnityAction<bool> result)
        {
            if (!IsAuthenticated)
            {
                LoginGuestRequest request = new LoginGuestRequest();
                request.OnComplete += (ServerResponseAuthMessage response) =>
                {
                    if (response.ErrorCode == 0)
                    {
                        BearerToken = response.AccessToken;
                        RefreshToken = response.RefreshToken;
                        PlayerPrefs.SetString(KEY_BEARER_TOKEN, BearerToken);
                        PlayerPrefs.SetString(KEY_REFRESH_TOKEN, RefreshToken);
                        IsAuthenticated = true;

                        Debug.Log("Guest authentication success");
                        if (_refreshTokenRoutine != null)
                            Topaz.Instance._cron.DestroyCron(_refreshTokenRoutine);
                        _refreshTokenRoutine = Topaz.Instance._cron.CreateCron(_checkRefreshToken, 3000, -1, false);
                        
                        // result(true) fires before the profile is requested, so UserProfile may
                        // still be empty inside the callback.
                        result(true);

                        GetProfileData();
                    }
                    else
                    {
                        Debug.Log(string.Format("Guest Authentication failed: {0}", response.ErrorCode));
                    }
                };
                request.SendRequest(Topaz.GameId);

                AnalyticsManager.SendLogin("guest");
            }
            else
            {
                Debug.LogError("User already authenticated, please do logout first");
            }
        }

        /// <summary>
        /// Local state is cleared right away without waiting for the server's reply.
        /// OnLogoutComplete fires even when no user was logged in.
        /// </summary>
        public void Logout()
        {
            if (IsAuthenticated)
            {
                LogoutRequest request = new LogoutRequest();
                request.OnComplete += (ServerResponseMessage response) =>
                {
                    if (response.ErrorCode == 0)
                    {
                        Debug.Log("Logout on server success");
                    }
                    else
                    {
                        Debug.LogError(string.Format("Logout on server failed: {0}", response.ErrorCode));
                    }
                };
                request.SendRequest();
                
                UserProfile = new ProfileData();
                
                BearerToken = string.Empty;
                RefreshToken = string.Empty;
                PlayerPrefs.DeleteKey(KEY_REFRESH_TOKEN);
                PlayerPrefs.DeleteKey(KEY_BEARER_TOKEN);
                PlayerPrefs.DeleteKey(KEY_USER_ID);

                if (_refreshTokenRoutine != null)
                    Topaz.Instance._cron.DestroyCron(_refreshTokenRoutine);
                
                IsAuthenticated = false;
                
                AnalyticsManager.SendLogout();
            }
            else
            {
                Debug.LogError("User Not Authenticated, please Login First!");
            }
            
            OnLogoutComplete.Invoke();
        }

        /// <summary>
        /// The shared SSOAndroid instance holds one AfterSSOLogin listener, however often this is called.
        /// </summary>
        public void Auth(string gameId, string redirectUrl, string scope = "profile offline_access")
        {
			listener = SSOAndroid.Instance;
			listener.Init(gameId, redirectUrl, scope);
			listener.OnAuthorizationDone.RemoveListener(AfterSSOLogin);
			listener.OnAuthorizationDone.AddListener(AfterSSOLogin);
        }

        /// <summary>
        /// Uses the current BearerToken whatever the state of IsAuthenticated. A null response
        /// leaves UserProfile unchanged.
        /// </summary>
        public void GetProfileData()
        {
            GetProfileRequest request = new GetProfileRequest();
            request.OnComplete += (ProfileDataModel response) =>
            {
                if (response != null)
                {
                    UserProfile.Sub = response.sub;
                    PlayerPrefs.SetString(KEY_USER_ID, response.sub);

                    // For a guest account, whose preferred_username starts with "guest", the sub
                    // id is shown as both username and name.
                    if (response.preferred_username.StartsWith("guest"))
                    {
                        UserProfile.Username = response.sub;
                        UserProfile.Name = response.sub;
                    }
                    else
                    {
                        UserProfile.Username = response.preferred_username;
                        UserProfile.Name = response.name;
                    }
                    
                    Debug.Log("User Profile with ID: " + response.sub);
                }
            };
            request.SendRequest(BearerToken);
        }
        
        /// <summary>
        /// Example: a birth date on day 200 of a year 30 years back, with today on day 150, gives
        /// 30 - 1 = 29.
        /// </summary>
        private int CalculateAge(DateTime dateTime)
        {
            // Calculate the age.
            var age = DateTime.Now.Year - dateTime.Year;
            // Birthday not yet reached this year
            if (DateTime.Now.DayOfYear < dateTime.DayOfYear)
                age--;

            return age;
        }

        /// <summary>
        /// The flags are copied before the token check, so a cancel, error or timeout is still
        /// visible to handlers. OnAuthorizationComplete fires on every path, so handlers must check
        /// IsAuthenticated and the flags.
        /// </summary>
        private void AfterSSOLogin()
        {
			IsCanceled = listener.IsCanceled;
			IsTimeOut = listener.IsTimeOut;
			IsError = listener.IsError;
			if (!string.IsNullOrEmpty(listener.AccessToken))
			{
				Debug.Log("Access token received");
				BearerToken = listener.AccessToken;
                RefreshToken = listener.RefreshToken;
				PlayerPrefs.SetString(KEY_BEARER_TOKEN, BearerToken);
                PlayerPrefs.SetString(KEY_REFRESH_TOKEN, RefreshToken);
                if (_refreshTokenRoutine != null)
                    Topaz.Instance._cron.DestroyCron(_refreshTokenRoutine);
                _refreshTokenRoutine = Topaz.Instance._cron.CreateCron(_checkRefreshToken, 3000, -1, false);
				GetProfileData();
				IsAuthenticated = true;
                AnalyticsManager.SendLogin("sso");
			}

			OnAuthorizationComplete.Invoke();
        }

        /// <summary>
        /// The callback of the recurring job: it refreshes with whatever tokens the fields hold at
        /// that moment.
        /// </summary>
        private void _checkRefreshToken()
        {
            GetToken(Topaz.GameId, Topaz.ClientSecretKey, BearerToken, RefreshToken);
        }
    }
}
