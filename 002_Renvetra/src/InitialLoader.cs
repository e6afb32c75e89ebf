/*
 * Takes the app from the splash screen to the home loading scene. Start checks storage permission,
 * then the app version, and then ProcessInitial picks a player identity. A player not logged in to
 * the Renvetra ID SSO gets either a stored guest id or a new one from the server. A logged-in
 * player is bound to the server account through CheckBinding, unless local storage already records
 * a binding. Failures show ErrorViewer with OnRetryClicked pointed at the step to repeat, and
 * progress is shared through StaticData.PLAYER_ID and local storage keys such as gu_id, u_sec_key,
 * u_mail and fl_bind.
 */
using System;
using System.Collections;
using Renvetra.Util.Visnov;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class InitialLoader : MonoBehaviour
{
    public AccountWarningViewer WarningViewer;

    public VersionManager VersionManager;

    public GameObject Mask;

    /// <summary>
    /// GetFacebookInfo sets this after the Graph call whether it succeeded or failed, so the wait
    /// in ProceedBindFacebook ends either way.
    /// </summary>
    private bool finishGetFBInfo;

    private string fbUserInfo;

    private string dummyEmail;

    private void Start()
    {
        Application.targetFrameRate = 60;

        RenvetraIdConn.InitTopaz();
        // Registered before any SSO login can finish, so FinishRenvetraLogin always receives the
        // result. It is removed in OnDestroy, so a destroyed loader is not called back.
        RenvetraIdConn.AddAuthListener(FinishRenvetraLogin);

        MyAnalytics.SendFirstTime("SplashScreen");
        MyAds.Init();
        CheckPermission();
    }

    private void OnDestroy()
    {
        RenvetraIdConn.RemoveAuthListener(FinishRenvetraLogin);
    }

    /// <summary>
    /// Serves both as the first check and as the retry handler, so an open error menu is closed
    /// first and does not stay on screen during the retry.
    /// </summary>
    private void CheckVersion()
    {
        if (ErrorViewer.Instance.Container.activeSelf) {
            ErrorViewer.Instance.DeactivateMenu();
        }

        VersionManager.OnVersionChecked += FinishVersionCheck;
        StartCoroutine(VersionManager.CheckVersion());
    }

    private void FinishVersionCheck(bool isSuccess, VersionManager.VersionErrorType type)
    {
        // Unsubscribed at once because CheckVersion subscribes again on every retry; without this,
        // a second attempt would run this handler twice.
        VersionManager.OnVersionChecked -= FinishVersionCheck;

        // Every failure type is shown as a connection error, and retry repeats the whole version
        // check.
        if (!isSuccess) {
            Debug.LogError("ERROR VERSION CHECK: " + type);
            ErrorViewer.Instance.OnRetryClicked = CheckVersion;
            ErrorViewer.Instance.SetError("Tidak ada koneksi internet");
            ErrorViewer.Instance.ActivateMenu();
        } else {
            switch (type) {
                case VersionManager.VersionErrorType.None:
                    ProcessInitial();
                    break;
                // A forced update offers only the download page and has no route to ProcessInitial
                // from here. An optional new update also lets skip continue startup.
                case VersionManager.VersionErrorType.NeedUpdate:
                    VersionViewer.Instance.OnUpdateClicked += VersionManager.GoToDownloadPage;
                    VersionViewer.Instance.DisplayForceUpdate();
                    break;
                case VersionManager.VersionErrorType.NewUpdate:
                    VersionViewer.Instance.OnUpdateClicked += VersionManager.GoToDownloadPage;
                    VersionViewer.Instance.OnSkipClicked += ProcessInitial;
                    VersionViewer.Instance.DisplayNewUpdate();
                    break;
                default:
                    break;
            }
        }
    }

    private void CheckPermission()
    {
        if (PermissionController.Instance.HasPermission(PermissionController.PermissionType.WRITE_EXTERNAL)) {
            CheckVersion();
        } else {
            PermissionController.Instance.OnSuccessPermission += CheckVersion;
            PermissionController.Instance.NotifyPlayer();
        }
    }

    /// <summary>
    /// There are three cases. With no SSO login and no stored gu_id, this is a first launch, so a
    /// guest id is requested and the tutorial is flagged. With no SSO login but a stored id, that
    /// id is reused. With an SSO login, the stored id is used and the flow goes on to binding.
    /// </summary>
    private void ProcessInitial()
    {
        if (!RenvetraIdConn.IsLoggedIn()) {
            var id = LocalStorageRepository.GetString("gu_id");
            if (string.IsNullOrEmpty(id)) {
                Debug.Log("Get ID from game server");
                StaticData.GO_TUTORIAL = true;

                APIConnector.Instance.API.GetGuestId(SuccessGuest, FailGuest);
            } else {
                StaticData.PLAYER_ID = LocalStorageRepository.GetString("gu_id");
                Debug.Log("ID: " + StaticData.PLAYER_ID);
                ShowWarningGuest();
            }
        } else {
            StaticData.PLAYER_ID = LocalStorageRepository.GetString("gu_id");
            Debug.Log("ID: " + StaticData.PLAYER_ID);
            CheckBinding();
        }
    }

    private void SuccessGuest(JObject obj)
    {
        MyAnalytics.SendFirstTime("AcquireGuest");

        // The secret key and id are stored first, so the next launch takes the stored-id branch of
        // ProcessInitial.
        LocalStorageRepository.SetString("u_sec_key", (string)obj["secret_key"]);
        LocalStorageRepository.SetString("gu_id", (string)obj["Id"]);
        ErrorViewer.Instance.OnRetryClicked = () => { };
        StaticData.PLAYER_ID = (string)obj["Id"];
        Debug.Log("ID: " + StaticData.PLAYER_ID);
        MyAnalytics.SendUserId();

        ShowWarningGuest();
    }

    private void FailGuest(int errCode, string msg)
    {
        Debug.Log("Error fetch new ID: " + errCode + " : " + msg);
        // Retry reruns ProcessInitial, which reads storage again before deciding whether to
        // request an id.
        ErrorViewer.Instance.OnRetryClicked = ProcessInitial;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    /// <summary>
    /// Expires a stored skip after seven days. A skip_start eight days old gives TotalDays 8, which
    /// resets skip_login to 0. A missing skip_start defaults to now, which gives zero days. Loading
    /// continues in every case.
    /// </summary>
    private void ShowWarningGuest()
    {
        var skip = LocalStorageRepository.GetInt("skip_login") == 1;
        if (skip) {
            var skipDateString = LocalStorageRepository.GetString("skip_start", DateTime.UtcNow.ToString());
            var skipDate = Convert.ToDateTime(skipDateString);
            var elapsedDays = DateTime.UtcNow - skipDate;
            if (elapsedDays.TotalDays >= 7) {
                LocalStorageRepository.SetInt("skip_login", 0);
                skip = false;
            }
        }

        GoToLoad();
    }

    private void SkipLogin(bool skipNext)
    {
        if (skipNext) {
            // The sortable "s" format (yyyy-MM-ddTHH:mm:ss) is what ShowWarningGuest parses back
            // to measure the seven days.
            LocalStorageRepository.SetString("skip_start", DateTime.UtcNow.ToString("s"));
            LocalStorageRepository.SetInt("skip_login", 1);
        }

        GoToLoad();
    }

    private void CheckBinding()
    {
        var email = LocalStorageRepository.GetString("u_mail", string.Empty);
        var hasBind = LocalStorageRepository.GetInt("fl_bind") == 1;
        // Binding runs only when there is neither a stored email nor the fl_bind flag; either one
        // alone skips straight to loading. The mask blocks input until SuccessBind or FailBindData
        // hides it.
        if (string.IsNullOrEmpty(email) && !hasBind) {
            Mask.SetActive(true);
            APIConnector.Instance.API.LoginRenvetraId(StaticData.PLAYER_ID, RenvetraIdConn.GetToken(), SuccessBind, FailBindData);
        } else {
            GoToLoad();
        }
    }

    private void RetryBinding()
    {
        ErrorViewer.Instance.DeactivateMenu();
        Mask.SetActive(true);
        APIConnector.Instance.API.LoginRenvetraId(StaticData.PLAYER_ID, RenvetraIdConn.GetToken(), SuccessBind, FailBindData);
    }

    /// <summary>
    /// Waits for the Graph request for the user's email, then sends the Facebook user id, the token
    /// and the raw JSON reply to the server bind call. It shares SuccessBind and FailBindData with
    /// the SSO path.
    /// </summary>
    private IEnumerator ProceedBindFacebook()
    {
        finishGetFBInfo = false;
        FB.API("/me?fields=email", HttpMethod.GET, GetFacebookInfo);
        yield return new WaitUntil(() => finishGetFBInfo);

        APIConnector.Instance.API.LoginFB(StaticData.PLAYER_ID, AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString, fbUserInfo, SuccessBind, FailBindData);
    }

    public void GetFacebookInfo(IResult result)
    {
        if (result.Error == null) {
            fbUserInfo = result.RawResult;
            dummyEmail = result.ResultDictionary["email"].ToString();
        } else {
            Debug.Log(result.Error);
        }

        finishGetFBInfo = true;
    }

    private void GoToLoad()
    {
        SceneLoader.Instance.GoToHomeLoading();
    }

    private void SuccessBind(JObject obj)
    {
        Mask.SetActive(false);

        LocalStorageRepository.SetString("u_sec_key", (string)obj["secret_key"]);
        LocalStorageRepository.SetString("gu_id", (string)obj["id"]);
        LocalStorageRepository.SetInt("fl_bind", 1);
        LocalStorageRepository.SetString("u_mail", (string)obj["email"]);
        // The tutorial stays on unless the server explicitly sends is_new_user as false; a missing
        // field changes nothing. A bonus counts only when its type is 0: a bonus of
        // {"type":0,"num":50} sets BONUS_BINDING to 50.
        if (obj["is_new_user"] != null) {
            if ((bool)obj["is_new_user"] == false) {
                StaticData.GO_TUTORIAL = false;
            }
        }

        if (obj["bonus"] != null) {
            if ((int)obj["bonus"]["type"] == 0) {
                StaticData.BONUS_BINDING = (int)obj["bonus"]["num"];
            }
        }
        StaticData.PLAYER_ID = (string)obj["id"];
        MyAnalytics.SendRegMail();
        GoToLoad();
    }

    private void FailBindData(int errCode, string msg)
    {
        Mask.SetActive(false);
        // The back button lets the player leave the error instead of only retrying, and retry
        // repeats the bind call through RetryBinding.
        ErrorViewer.Instance.EnableBackButton();
        ErrorViewer.Instance.OnRetryClicked = RetryBinding;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    /// <summary>
    /// Runs from the component's context menu in the Unity editor. It deletes the id, secret key,
    /// email and bind flag, so a start without SSO login requests a new guest id. The skip keys are
    /// left in place.
    /// </summary>
    [ContextMenu("Reset ID")]
    public void ResetId()
    {
        PlayerPrefs.DeleteKey("gu_id");
        PlayerPrefs.DeleteKey("u_sec_key");
        PlayerPrefs.DeleteKey("u_mail");
        PlayerPrefs.DeleteKey("fl_bind");
    }

    /// <summary>
    /// Starts the SSO login. Its result arrives through FinishRenvetraLogin, registered in Start,
    /// which also hides the loading overlay shown here.
    /// </summary>
    private void LoginOnyx()
    {
        if (ErrorViewer.Instance.Container.activeSelf) {
            ErrorViewer.Instance.DeactivateMenu();
        }

        WarningViewer.ShowLoading();
        RenvetraIdConn.LoginSSO();
    }

    private void LoginFacebook()
    {
        if (ErrorViewer.Instance.Container.activeSelf) {
            ErrorViewer.Instance.DeactivateMenu();
        }

        WarningViewer.ShowLoading();
        FacebookConn.LoginFB(FinishFacebookLogin);
    }

    private void FinishRenvetraLogin()
    {
        WarningViewer.HideLoading();
        if (RenvetraIdConn.IsLoggedIn()) {
            CheckBinding();
        } else {
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.OnRetryClicked = LoginOnyx;
            ErrorViewer.Instance.SetError("Failed to login to Renvetra ID", 0);
            ErrorViewer.Instance.ActivateMenu();
        }
    }

    private void FinishFacebookLogin(ILoginResult result)
    {
        Debug.Log("Login result cancelled=" + result.Cancelled);
        WarningViewer.HideLoading();
        if (FacebookConn.IsLoggedIn()) {
            var accessToken = AccessToken.CurrentAccessToken;
            var hasPermission = false;

            // The account must have granted the email permission. Without it, an error offers the
            // Facebook login again and no binding is attempted.
            foreach (string res in accessToken.Permissions) {
                if (res.Equals("email")) {
                    hasPermission = true;
                    break;
                }
            }

            if (!hasPermission) {
                ErrorViewer.Instance.EnableBackButton();

                ErrorViewer.Instance.OnRetryClicked = LoginFacebook;
                ErrorViewer.Instance.SetError("Alamat email dibutuhkan untuk menyimpan ID");
                ErrorViewer.Instance.ActivateMenu();
                return;
            }
            CheckBinding();
        } else if (!result.Cancelled) {
            // Reached only when the login failed without being cancelled. A cancel shows no error
            // and leaves the warning screen as it was.
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.OnRetryClicked = LoginFacebook;
            ErrorViewer.Instance.SetError(result.Error);
            ErrorViewer.Instance.ActivateMenu();
        }
    }
}
