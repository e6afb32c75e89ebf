/*
 * Plays Say lines inside the video-call window, using the same setup-then-write pattern as the
 * regular dialogue box but with the character's call artwork. If VideoCallViewer is not loaded
 * yet, UpdateVisual asks VideoUIListener to load it, and a coroutine waits for its instance before
 * continuing. The chosen box is set up, activated through VideoCallViewer and then typed out, with
 * FinishCommand marking the end of writing. ForceEnd either completes the writing or, once it is
 * complete, clears the flag and advances the script, so repeated calls after advancing do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SayVideoUIListener : MonoBehaviour
{
    static SayVideoUIListener _instance;
    public static SayVideoUIListener Instance { get { return _instance; } }

    SayVideoCall _data;
    SayBoxItem _saybox;
    Character _character;
    bool _hasFinishWriting = false;
    bool _isPlaying = false;
    bool _fastForward = false;

    public SayBoxItem SayBox
    {
        get
        {
            return _saybox;
        }

        set
        {
            _saybox = value;
        }
    }

    public Character Character
    {
        get
        {
            return _character;
        }

        set
        {
            _character = value;
        }
    }

    void Awake()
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

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetUpDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayVideoExecuted += UpdateVisual;
        instance.OnFastForwarded += SetFastForward;
    }

    public void UnsetDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayVideoExecuted -= UpdateVisual;
        instance.OnFastForwarded -= SetFastForward;
    }

    public void SetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip += SetSkip;
        instance.OnSayVideoExecuted += Skip;
    }

    public void UnskipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip -= SetSkip;
        instance.OnSayVideoExecuted -= Skip;
    }

    void UpdateVisual(SayVideoCall data)
    {
        _data = data;
        _hasFinishWriting = false;

        if (VideoCallViewer.Instance == null)
        {
            VideoUIListener.Instance.LoadVideoWindow();
            CoroutinePlayer.Instance.PlayCoroutine(WaitLoad());
            return;
        }

        SetupSay();
    }

    public void ForceEnd()
    {
        if (_isPlaying)
        {
            SayBox.StopWriter();
            FinishCommand();
        }
        else if (_hasFinishWriting)
        {
            _hasFinishWriting = false;
            TouchListener.Instance.OnScreenTap -= ForceEnd;
            VisnovController.Instance.PlayNextCommand();
        }
    }

    IEnumerator WaitLoad()
    {
        // Fast-forward set while the viewer was missing never reached it, since SetFastForward
        // only forwards to a loaded viewer, so the current state is applied here.
        yield return new WaitUntil(() => VideoCallViewer.Instance != null);
        if (VisnovController.Instance.FastForwarded)
        {
            VideoCallViewer.Instance.SetFastForward(VisnovController.Instance.FastForwarded);
        }

        SetupSay();
    }

    void SetupSay()
    {
        // Only a case-insensitive receiver uses the player's box; every other position uses the
        // caller's box.
        if (_data.Position.ToLower() == "receiver")
        {
            SayBox = VideoCallViewer.Instance.PlayerSayBox;
        }
        else
        {
            SayBox = VideoCallViewer.Instance.CallerSayBox;
        }

        DoSetup();
    }

    void DoSetup()
    {
        Character = AssetsManager.CharacterList[_data.CharacterName];
        // Call artwork is reloaded only when the box shows different call ids. A missing call
        // visual becomes a default CharaVisual.
        if(!SayBox.IsAssetSame(this.Character.Data.CallBody,this.Character.Data.CallEyes,this.Character.Data.CallMouth))
        {
            CharaVisual body = this.Character.GetCallVisual();
            if (body == null) body = new CharaVisual();
            SayBox.SetBodySprite(body.Body,this.Character.Data.CallBody);
            SayBox.SetUpAtlas(
                this.Character.GetEyesCall(),
                this.Character.GetMouthCall(),
                body.EyesPosition,
                body.MouthPosition,
                this.Character.Data.CallEyes,
                this.Character.Data.CallMouth
                );
        }

       
        SayBox.OnDialogSetUp = FinishSetUp;
        // The thinking style is always off here, and a non-empty alias replaces the character
        // name.
        SayBox.SetUpDialog((string.IsNullOrEmpty(_data.Alias) ? _data.CharacterName : _data.Alias), _data.Dialog, false, _data.CharacterName);
    }

    void FinishSetUp()
    {
        Character = AssetsManager.CharacterList[_data.CharacterName];
        VideoCallViewer.Instance.ActivateBox(SayBox,StartWrite);
    }

    void StartWrite()
    {
        _isPlaying = true;
        // Taps are subscribed only once writing starts, so nothing reacts to taps during setup and
        // activation.
        TouchListener.Instance.OnScreenTap += ForceEnd;

        SayBox.SetUpExpression(_data.ExpressionName);
        SayBox.OnWriteCompleted += FinishCommand;
        SayBox.StartWrite();

        // The first ForceEnd completes the writing and the second advances; when writing already
        // finished, one call advances.
        if (_fastForward)
        {
            if (!_hasFinishWriting)
            {
                ForceEnd();
            }
            ForceEnd();
        }
    }

    void FinishCommand()
    {
        SayBox.OnWriteCompleted -= FinishCommand;
        _isPlaying = false;
        _hasFinishWriting = true;
    }

    IEnumerator WaitNext()
    {
        yield return new WaitForSeconds(1.5f);
        VisnovController.Instance.PlayNextCommand();
    }

    void SetFastForward(bool fastForward)
    {
        _fastForward = fastForward;
        if (VideoCallViewer.Instance != null)
        {
            VideoCallViewer.Instance.SetFastForward(fastForward);
        }
        // Called whether or not a line is in progress; with no line, ForceEnd finds both flags
        // false and does nothing.
        if (_fastForward)
        {
            ForceEnd();           
        }
    }

    void SetSkip(bool isSkip)
    {
        // Acts only while text is being written, and that call completes the writing.
        if (isSkip && _isPlaying)
        {
            ForceEnd();
        }
    }

    void Skip(SayVideoCall command)
    {
        VisnovController.Instance.PlayNextCommand();
    }
}
