/*
 * Handles sign-in, sign-out and help links on the general settings screen. SignIn starts a single
 * sign-on login; the RenvetraIdConn auth callback then binds the token to StaticData.PLAYER_ID
 * through the API. A Facebook path binds a Facebook token the same way after fetching profile
 * fields. A successful bind stores account keys in LocalStorageRepository and restarts at the
 * initial scene, and logout clears those keys and does the same. Listeners added in Start are
 * removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using System.Collections;

public class GeneralSettingUIListener : MonoBehaviour {

    public GeneralSettingsViewer Viewer;

    /// <summary>
    /// Set by GetFacebookInfo and polled by ProceedBindFacebook.
    /// </summary>
    private bool finishGetFBInfo;

    private string fbUserInfo;
    private string dummyEmail;

    void Start()
    {
        RenvetraIdConn.AddAuthListener(FinishRenvetraLogin);
        RenvetraIdConn.AddLogoutListener(FinishLogout);
        Viewer.OnSignInClicked += SignIn;
        Viewer.OnSignOutClicked += SignOut;

        Viewer.OnContactClicked += ContactUs;
        Viewer.OnPolicyClicked += OpenPolicy;
    }

    void OnDestroy()
    {
        RenvetraIdConn.RemoveAuthListener(FinishRenvetraLogin);
        RenvetraIdConn.RemoveLogoutListener(FinishLogout);
    }

    void SignIn()
    {
        if (ErrorViewer.Instance.Container.activeSelf)
        {
            ErrorViewer.Instance.DeactivateMenu();
        }
        // The back button stays disabled until a failure path here re-enables it.
        ErrorViewer.Instance.DisableBackButton();
        Viewer.Loading.SetActive(true);
        RenvetraIdConn.LoginSSO();
    }

    void BindRenvetraId()
    {
        Viewer.Loading.SetActive(true);
        ErrorViewer.Instance.DeactivateMenu();
        APIConnector.Instance.API.LoginRenvetraId(StaticData.PLAYER_ID, RenvetraIdConn.GetToken(), SuccessBind, FailBindData);
    }

    void BindFacebook()
    {

        if (FacebookConn.IsLoggedIn())
        {
            StartCoroutine(ProceedBindFacebook());
        }

    }

    IEnumerator ProceedBindFacebook()
    {
        // Cleared before the request, so the wait below holds until GetFacebookInfo runs for this
        // call.
        finishGetFBInfo = false;        
        FB.API("/me?fields=id,name,short_name,email", HttpMethod.GET, GetFacebookInfo);

        yield return new WaitUntil(() => finishGetFBInfo);
        Debug.Log("StaticData.PLAYER_ID=" + StaticData.PLAYER_ID);
        Debug.Log("FB User ID=" + AccessToken.CurrentAccessToken.UserId);
        // If the profile request failed, fbUserInfo still holds its earlier value.
        APIConnector.Instance.API.LoginFB(StaticData.PLAYER_ID, AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, fbUserInfo, SuccessBind, FailBindData);
    }

    public void GetFacebookInfo(IResult result)
    {
        // Both branches end by setting finishGetFBInfo, so the waiting coroutine resumes after an
        // error too.
        if (result.Error == null)
        {
            fbUserInfo = result.RawResult;
            Debug.Log("result.RawResult=" + result.RawResult);
            dummyEmail = result.ResultDictionary["email"].ToString();            
        }
        else
        {
            Debug.Log(result.Error);
        }
        finishGetFBInfo = true;
    }

    /// <summary>
    /// Called by RenvetraIdConn when a login attempt ends. Success binds the account; failure shows
    /// an error whose retry runs SignIn again.
    /// </summary>
    void FinishRenvetraLogin()
    {
        if (RenvetraIdConn.IsLoggedIn())
        {
            if (ErrorViewer.Instance.Container.activeSelf)
            {
                ErrorViewer.Instance.DeactivateMenu();
            }
            Viewer.Loading.SetActive(true);
            BindRenvetraId();
        }
        else {
            Viewer.Loading.SetActive(false);
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.OnRetryClicked = SignIn;
            ErrorViewer.Instance.SetError("Failed to login to Nimbus ID", 0);
            ErrorViewer.Instance.ActivateMenu();
        }
    }

    void FinishFacebookLogin (ILoginResult result)
    {
        if (FacebookConn.IsLoggedIn())
        {
            AccessToken cToken = AccessToken.CurrentAccessToken;
            bool hasEmail = false;
            // The bind goes ahead only if the granted permissions include "email".
            foreach(string permission in cToken.Permissions)
            {
                if (permission.Equals("email"))
                {
                    hasEmail = true;
                    break;
                }
            }

            if (!hasEmail)
            {
                Viewer.Loading.SetActive(false);
                ErrorViewer.Instance.EnableBackButton();
                ErrorViewer.Instance.OnRetryClicked = SignIn;
                ErrorViewer.Instance.SetError("Alamat email dibutuhkan untuk menyimpan ID", 0);
                ErrorViewer.Instance.ActivateMenu();
                return;
            }

            Viewer.Loading.SetActive(true);
            BindFacebook();
        }
        else {
            Viewer.Loading.SetActive(false);
            // A cancelled login hides the loading indicator without showing an error.
            if(!result.Cancelled)
            {
                ErrorViewer.Instance.EnableBackButton();
                ErrorViewer.Instance.OnRetryClicked = SignIn;
                ErrorViewer.Instance.SetError(result.Error, 0);
                ErrorViewer.Instance.ActivateMenu();
            }
        }
    }

    void SuccessBind(JObject obj)
    {
        // FinishLogout clears these four keys again.
        LocalStorageRepository.SetString("u_sec_key", (string)obj["secret_key"]);
        LocalStorageRepository.SetInt("fl_bind", 1);
        LocalStorageRepository.SetString("u_mail", (string)obj["email"]);
        LocalStorageRepository.SetString("gu_id", (string)obj["id"]);
        // Only an explicit is_new_user false skips the tutorial; a missing field leaves the flag
        // unchanged.
        if (obj["is_new_user"] != null && !(bool)obj["is_new_user"])
        {
            StaticData.GO_TUTORIAL = false;
        }
        // A bonus is taken only when present with type 0; its "num" goes to BONUS_BINDING.
        if (obj["bonus"]!=null&& (int)obj["bonus"]["type"] == 0)
        {
            StaticData.BONUS_BINDING = (int)obj["bonus"]["num"];
        }
        // The server's id replaces the local player id before the initial scene loads.
        StaticData.PLAYER_ID = (string)obj["id"];
        
        SceneLoader.Instance.GoToInitial();
    }

    void FailBindData(int errCode, string msg)
    {
        Viewer.Loading.SetActive(false);
        ErrorViewer.Instance.EnableBackButton();

        // Retry reruns BindRenvetraId.
        ErrorViewer.Instance.OnRetryClicked = BindRenvetraId;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    void SignOut()
    {
        // Loading stays visible until FinishLogout, reached through the logout listener, loads the
        // initial scene.
        Viewer.Loading.SetActive(true);
        RenvetraIdConn.LogoutRenvetraId();
    }

    void FinishLogout()
    {
        // Reverses SuccessBind: the bind flag goes to 0 and the stored secret, email and id become
        // empty strings.
        LocalStorageRepository.SetInt("fl_bind", 0);
        LocalStorageRepository.SetString("u_sec_key", string.Empty);
        LocalStorageRepository.SetString("u_mail", string.Empty);
        LocalStorageRepository.SetString("gu_id", string.Empty);
        SceneLoader.Instance.GoToInitial();
    }

    void ContactUs()
    {
        // Opens the device's mail client through a mailto URI.
        Application.OpenURL("mailto:support@studio.example");
    }

    void OpenPolicy()
    {
        Application.OpenURL("https://storage.example/games/stories/privacypolicy.htm");
    }
}
