/*
 * Answers the controller's set-video-caller command by filling the video call's caller box with a
 * character's call body, eye and mouth atlases and default expression, then moving the script on.
 * SetUpDelegate adds this to VisnovController.Instance's event and UnsetDelegate removes it. When
 * no VideoCallViewer exists yet, it asks VideoUIListener to load the call window and puts off the
 * setup to a coroutine on CoroutinePlayer.
 */
using UnityEngine;

public class SetVideoCallerListener : MonoBehaviour
{
    #region Singleton

    private static SetVideoCallerListener _instance;
    public static SetVideoCallerListener Instance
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
        // The first instance to wake becomes the shared one; a later duplicate removes only this
        // component, not its GameObject.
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
        // Clearing only when this is the registered instance keeps a destroyed duplicate from
        // wiping out the live one.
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
        VisnovController.Instance.OnSetVidCallerExecuted += UpdateVisual;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetDelegate()
    {
        VisnovController.Instance.OnSetVidCallerExecuted -= UpdateVisual;
    }

    /// <summary>
    /// Setup Visual from the input data
    /// </summary>
    /// <param name="caller">The input data</param>
    private void UpdateVisual(SetVideoCaller caller)
    {
        if (VideoCallViewer.Instance == null)
        {
            VideoUIListener.Instance.LoadVideoWindow();
            // The window is created now, but its viewer may register later, so the setup polls
            // each frame until VideoCallViewer.Instance is set.
            CoroutinePlayer.Instance.PlayCoroutine(WaitLoad(caller));
        }
        else
        {
            SetupCaller(caller);
        }
    }

    private System.Collections.IEnumerator WaitLoad(SetVideoCaller caller)
    {
        yield return new WaitUntil(() => VideoCallViewer.Instance != null);
        SetupCaller(caller);
    }

    private void SetupCaller(SetVideoCaller caller)
    {
        Character character = AssetsManager.CharacterList[caller.CharaName];
        // A character with no call visual changes nothing on screen but still advances, so the
        // script does not stall on this command.
        if (character.GetCallVisual() == null)
        {
            VisnovController.Instance.PlayNextCommand();
            return;
        }
        CharaVisual data = character.GetCallVisual();
        Texture2D eyes = character.GetEyesCall();
        Texture2D mouth = character.GetMouthCall();
        VideoCallViewer.Instance.CallerSayBox.SetBodySprite(data.Body, character.Data.BodyId);
        VideoCallViewer.Instance.CallerSayBox.SetUpAtlas(eyes, mouth, data.EyesPosition, data.MouthPosition, character.Data.EyesId, character.Data.MouthId);
        VideoCallViewer.Instance.CallerSayBox.SetUpExpression("default");

        VisnovController.Instance.PlayNextCommand();
    }
}
