/*
 * Handles the show-caller command: it either fills the video call's caller box from the character
 * whose id is saved as the current caller and shows it, or hides the caller, and then moves the
 * script on. The skip pair subscribes a handler that only advances, so the command can be passed
 * over without touching visuals. Each Set method adds a subscription to
 * VisnovController.Instance's event and its Unset partner removes it, so calling a Set twice makes
 * its handler run twice per command.
 */
using UnityEngine;

public class ShowCallerListener : MonoBehaviour
{
    #region Singleton

    private static ShowCallerListener _instance;
    public static ShowCallerListener Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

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
        VisnovController.Instance.OnShowCallerExecuted += UpdateCaller;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetDelegate()
    {
        VisnovController.Instance.OnShowCallerExecuted -= UpdateCaller;
    }

    /// <summary>
    /// Setup the delegate
    /// </summary>
    public void SetSkipEvent()
    {
        VisnovController.Instance.OnShowCallerExecuted += Skip;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetSkipEvent()
    {
        VisnovController.Instance.OnShowCallerExecuted -= Skip;
    }

    /// <summary>
    /// Setup Visual from the input data
    /// </summary>
    /// <param name="showCall">The input data</param>
    private void UpdateCaller(ShowCaller showCall)
    {
        // With no FrontCallViewer instance the visual change is skipped, but the script still
        // advances below.
        if (FrontCallViewer.Instance != null)
        {
            if (showCall.IsCallerShown)
            {
                // The caller comes from the id held in VisnovSaveManager.StateData, not from
                // anything in showCall.
                var caller = AssetsManager.CharacterList[VisnovSaveManager.StateData.CallerId];
                // A null character leaves the caller box as it was, yet the box is still shown.
                if (caller != null)
                {
                    var chara = caller.GetCallVisual();
                    Texture2D eyes = caller.GetEyesCall();
                    Texture2D mouth = caller.GetMouthCall();
                    VideoCallViewer.Instance.CallerSayBox.SetBodySprite(chara.Body, caller.Data.BodyId);
                    VideoCallViewer.Instance.CallerSayBox.SetUpAtlas(eyes, mouth, chara.EyesPosition, chara.MouthPosition, caller.Data.EyesId, caller.Data.MouthId);
                    VideoCallViewer.Instance.CallerSayBox.SetUpExpression("default");
                }
                VideoCallViewer.Instance.ShowCaller();
            }
            else
            {
                VideoCallViewer.Instance.HideCaller();
            }
        }     
        VisnovController.Instance.PlayNextCommand();
    }

    private void Skip(ShowCaller data)
    {
        VisnovController.Instance.PlayNextCommand();
    }
}
