/*
 * Runs the start-video-call command: it shows the phone's front-call screen with the caller's name
 * and avatar, then branches the script on the player's answer. If the call window isn't loaded, it
 * instantiates the prefab under NGUIParent and waits on CoroutinePlayer until FrontCallViewer
 * registers. _data holds the command from UpdateVisual so the coroutines and the accept and reject
 * handlers read the same routes. SetUpPhone subscribes those handlers before SetCaller activates
 * the phone, and each exit path unsubscribes both, so handlers don't pile up across calls.
 */
using UnityEngine;

public class VideoUIListener : MonoBehaviour
{
    #region Singleton

    private static VideoUIListener _instance;
    public static VideoUIListener Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    //Prefab will be instanted under this object
    [SerializeField]
    public GameObject NGUIParent;

    #region Delegate

    private StartVideoCall _data;

    /// <summary>
    /// Initiate the instance
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Nullify the instance in OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Setup the delegate
    /// </summary>
    public void SetUpDelegate()
    {
        VisnovController.Instance.OnStartVideoExecuted += UpdateVisual;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetDelegate()
    {
        VisnovController.Instance.OnStartVideoExecuted -= UpdateVisual;
    }

    /// <summary>
    /// Setup Visual from the input data
    /// </summary>
    /// <param name="startVideo">The input data</param>
    private void UpdateVisual(StartVideoCall startVideo)
    {
        _data = startVideo;
        if (FrontCallViewer.Instance == null)
        {
            LoadVideoWindow();
            CoroutinePlayer.Instance.PlayCoroutine(WaitLoad());
        }
        else
        {
            SetUpPhone();
            SetCaller();
        }        
    }

    private System.Collections.IEnumerator WaitLoad()
    {
        yield return new WaitUntil(() => FrontCallViewer.Instance != null);
        SetUpPhone();
        SetCaller();
    }

    private void SetCaller()
    {
        Texture2D callerpic;
        if (AssetsManager.CharacterList[_data.CallerName] == null)
        {
            callerpic = null;
        }
        else
        {
            callerpic = AssetsManager.CharacterList[_data.CallerName].GetAvatar();
        }
        // An empty or null Alias shows CallerName instead; a non-empty Alias replaces the caller's
        // name on the call screen.
        FrontCallViewer.Instance.SetupCaller(string.IsNullOrEmpty(_data.Alias) ? _data.CallerName : _data.Alias, callerpic);
        FrontCallViewer.Instance.ActivatePhone();
        FrontCallViewer.Instance.ActivateFrontCall();
        // An incoming call waits for the player to accept or reject; an outgoing call also starts
        // a timer that answers on its own after Constant.CALL_RESPOND seconds.
        if (!_data.IsCalling)
        {
            FrontCallViewer.Instance.ActivateCallIn();
        }
        else
        {
            FrontCallViewer.Instance.ActivateCallOut();
            StartCoroutine(WaitRespond());
        }
    }

    private void SetUpPhone()
    {
        CameraMover.Instance.MoveCenter();
        FrontCallViewer.Instance.OnAccepted += GoAccepted;
        FrontCallViewer.Instance.OnRejected += GoRejected;
        // The phone background is replaced only when saved state names one; otherwise the viewer
        // keeps its current background.
        if (!string.IsNullOrEmpty(VisnovSaveManager.StateData.PhoneBG))
        {
            VideoCallViewer.Instance.SetBG(AssetsManager.LoadBG(VisnovSaveManager.StateData.PhoneBG, string.Empty));            
        }
    }


    private void GoAccepted()
    {
        FrontCallViewer.Instance.OnAccepted -= GoAccepted;
        FrontCallViewer.Instance.OnRejected -= GoRejected;
        // Accepting swaps the front-call screen for the video call before jumping to the accepted
        // block; rejecting leaves the front-call screen as it is.
        CloseFrontCall();
        VisnovController.Instance.PlayBlock(_data.AcceptedRoute);
    }

    private void GoRejected()
    {
        FrontCallViewer.Instance.OnAccepted -= GoAccepted;
        FrontCallViewer.Instance.OnRejected -= GoRejected;
        VisnovController.Instance.PlayBlock(_data.RejectedRoute);
    }
    #endregion

    #region VideoSetup
    private void CloseFrontCall()
    {
        FrontCallViewer.Instance.DisableFrontCall();
        VideoCallViewer.Instance.ActivateVideoCall();
    }

    public void LoadVideoWindow()
    {
        // Loads the Visnov/Video Call prefab from Resources and instantiates it as a child of
        // NGUIParent; SetVideoCallerListener also calls this when its viewer is missing.
        NGUITools.AddChild(NGUIParent, Resources.Load("Visnov/Video Call", typeof(GameObject)) as GameObject);        
    }

    private System.Collections.IEnumerator WaitRespond()
    {
        yield return new WaitForSeconds(Constant.CALL_RESPOND);
        // An outgoing call prefers AcceptedRoute, then RejectedRoute; with neither set it just
        // unsubscribes and continues with the next command.
        if (!string.IsNullOrEmpty(_data.AcceptedRoute))
        {
            GoAccepted();
        }
        else if (!string.IsNullOrEmpty(_data.RejectedRoute))
        {
            GoRejected();
        }
        else
        {
            FrontCallViewer.Instance.OnAccepted -= GoAccepted;
            FrontCallViewer.Instance.OnRejected -= GoRejected;
            VisnovController.Instance.PlayNextCommand();
        }
    }
    #endregion
}
