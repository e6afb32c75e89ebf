/*
 * Guides the player through granting external storage write permission on Android. The viewer's
 * next button calls OpenPermission, which asks at runtime through CheckPermission. After a "don't
 * ask again" denial, which is saved under deny_prmssion, it opens the app's system settings page
 * instead. When the app resumes from that settings page, OnApplicationPause checks again and
 * either shows the viewer or raises OnSuccessPermission. Denials always show the viewer again, so
 * the flow repeats until permission is granted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PermissionController : MonoBehaviour{
	private static PermissionController _instance;

    /// <summary>
    /// Must be assigned before Start, which subscribes OpenPermission to its next button.
    /// </summary>
    public PermissionViewer Viewer;
    public UnityAction OnSuccessPermission = delegate { };

    /// <summary>
    /// Loaded in Start from deny_prmssion and set by RejectDontShow; when true, OpenPermission
    /// sends the player to system settings instead of asking.
    /// </summary>
    private bool _dontShowAgain = false;
    /// <summary>
    /// Marks that the settings page was launched, so only the resume that follows it re-checks the
    /// permission.
    /// </summary>
    private bool _isAppSettingOpen = false;

    public enum PermissionType
    {
        WRITE_EXTERNAL=0,
        CALL_PHONE = 1
    }

    public static PermissionController Instance{
        get { return _instance; }
    }

    private void Awake () {
        if (_instance == null) {
            _instance = this;
        } else {
            Destroy (this);
        }
    }

    private void OnDestroy () {
        if (_instance == this) {
            _instance = null;
        }
    }

    // Use this for initialization
    void Start () {
        Viewer.OnNextClicked += OpenPermission;
        _dontShowAgain = LocalStorageRepository.GetInt("deny_prmssion", 0) == 1;
    }

    private void OnApplicationPause (bool pause) {
        // A resume is when pause is false, and the flag is cleared first so later resumes are
        // ignored.
        if (!pause && _isAppSettingOpen) {
            _isAppSettingOpen = false;
            if (!HasPermission(PermissionType.WRITE_EXTERNAL)) {
                Viewer.ShowPermission();
            } else {
                SuccessExternalPermission ();
            }
        }
    }

    /// <summary>
    /// Always checks external storage write permission; the type argument is not read.
    /// </summary>
    public bool HasPermission(PermissionType type) {
        if(!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
            Debug.Log("NOT PERMITTED");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Exactly one of the three callbacks runs: success, a plain denial, or a denial with "don't
    /// ask again".
    /// </summary>
    public void CheckPermission(PermissionType type, UnityAction actionSuccess, UnityAction actionNonSuccess, UnityAction actionNotPermitted)
    {
        // On API levels below 23 the permission was granted at install, so the success callback runs at once.
        using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            int sdkInt = version.GetStatic<int>("SDK_INT");
            //Devices up to lollipop don't need to ask for runtime permission
            if (sdkInt < 23)
            {
                actionSuccess.Invoke();
                return;
            }
        }

        //WRITE EXTERNAL STORAGE
        if(type == PermissionType.WRITE_EXTERNAL)
        {
            // The request's three callbacks map to granted, denied, and denied with "don't ask
            // again".
            if(!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
            {    //REQUEST WRITE EXTERNAL STORAGE
                UniAndroidPermission.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE,
                () => { 
                    //permitted
                    Debug.Log("Success");
                    actionSuccess.Invoke();
                },
                () => {
                    //denied
                    Debug.Log("NOT SUCCESS");
                    actionNonSuccess.Invoke();
                },
                () => {
                    //not again
                    Debug.Log("NOT SUCCESS");
                    actionNotPermitted.Invoke();
                });
            }
            else
            {
                
                actionSuccess.Invoke ();
            }
        }
        else
        {
            // CALL_PHONE and any other type succeed at once without a request.
            actionSuccess.Invoke();
        }
    }

    public void NotifyPlayer () {
        Viewer.ShowPermission ();
    }

    /// <summary>
    /// Runs when the viewer's next button is pressed.
    /// </summary>
    public void OpenPermission () {
        if (!_dontShowAgain) {
            CheckPermission (PermissionType.WRITE_EXTERNAL, SuccessExternalPermission, RejectPermission, RejectDontShow);
        } else {
            OpenAppSetting ();
        }
    }

    private void OpenAppSetting () {
        // The flag is set before the try, so it stays true even if launching settings throws.
        _isAppSettingOpen = true;
        try {
            using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")){
                // The package name builds a package: URI, so the settings screen opens this app's
                // details page.
                var packageName = currentActivityObject.Call<string>("getPackageName");
                using (var uriClass = new AndroidJavaClass("android.net.Uri"))
                using (var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                using (var intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                {
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                    intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                    currentActivityObject.Call("startActivity", intentObject);
                }
            }
        } catch (System.Exception ex) {
            Debug.LogException (ex);
        }
    }


    /// <summary>
    /// Waits one second and then checks CALL_PHONE, which CheckPermission treats as granted.
    /// </summary>
    IEnumerator DelayPermission () {
        yield return new WaitForSeconds (1f);
        CheckPermission (PermissionType.CALL_PHONE, SuccessPermission, RejectPermission, RejectDontShow);
    }

    private void SuccessExternalPermission () {
        SuccessPermission ();
    }

    private void SuccessPermission () {
        OnSuccessPermission.Invoke ();
    }

    private void RejectPermission () {
        Viewer.ShowPermission ();
    }

    private void RejectDontShow () {
        // Saved to storage so the choice survives restarts, because Start reloads it.
        _dontShowAgain = true;
        LocalStorageRepository.SetInt ("deny_prmssion", 1);
        Viewer.ShowPermission ();
    }
}
