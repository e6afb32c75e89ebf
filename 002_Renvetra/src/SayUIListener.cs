/*
 * Runs dialogue-box lines from Say commands: it turns the camera, chooses the dialogue box and
 * character, sets the box up and then types the text out. Control passes through callbacks in this
 * order: UpdateVisual, SetUp, the box's OnDialogSetUp into FinishSetUpDialog, SayBoxViewer's
 * activation into StartWrite, and the box's OnWriteCompleted into FinishCommand. ForceEnd acts in
 * two stages: while text is being written it only completes the writing, and once writing has
 * finished it advances the script. Taps, fast-forward and skip all go through ForceEnd.
 */
using UnityEngine;

public class SayUIListener : MonoBehaviour
{
    static SayUIListener _instance;
    public static SayUIListener Instance { get { return _instance; } }

    Say _sayData;
    SayBoxItem _saybox;
    Character _character;
    bool _hasFinishWriting;
    bool _isPlaying;
    bool _fastForward;
    bool _isExecuting;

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
        if(_instance == null)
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
        if(_instance == this)
        {
            _instance = null;
        }
    }

    public void SetUpDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayExecuted += UpdateVisual;
        instance.OnFastForwarded += SetFastForward;
    }

    public void UnsetDelegate()
    {
        var instance = VisnovController.Instance;
        instance.OnSayExecuted -= UpdateVisual;
        instance.OnFastForwarded  -= SetFastForward;
    }

    public void SetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip += SetSkip;
        instance.OnSayExecuted += Skip;
    }

    public void UnsetSkipEvent()
    {
        var instance = VisnovController.Instance;
        instance.OnSkip -= SetSkip;
        instance.OnSayExecuted -= Skip;
    }

    public void UpdateVisual(Say say)
    {
        _sayData = say;
        _hasFinishWriting = false;

        // Taps are accepted from here on, but until writing starts they only complete the camera
        // move.
        TouchListener.Instance.OnScreenTap += ForceEnd;

        if (SayBox == null) SayBox = SayBoxViewer.Instance.RightSayBox;

        // Both left and cg move the camera left; any other target leaves the camera where it is.
        if (_sayData.To.ToLower() == "left")
        {
            CameraMover.Instance.MoveLeft();
        }
        else if (_sayData.To.ToLower() == "right")
        {
            CameraMover.Instance.MoveRight();
        }
        else if (_sayData.To.ToLower() == "cg")
        {
            CameraMover.Instance.MoveLeft();
        }

        // This lookup replaces the right-box default set above and is keyed by the lowercased
        // target.
        SayBox = SayBoxViewer.Instance.DialogBoxes[_sayData.To.ToLower()];
        _character = AssetsManager.CharacterList[say.CharacterName];

        SetUp();
    }

    public void ForceEnd()
    {
        CameraMover.Instance.ForceComplete();

        if (_isPlaying)
        {
            FinishCommand();
            SayBox.StopWriter();
        }
        else if(_hasFinishWriting)
        {
            _isExecuting = false;

            TouchListener.Instance.OnScreenTap -= ForceEnd;
            VisnovController.Instance.PlayNextCommand();
        }
    }

    void SetUp()
    {
        // Name precedence is a hidden name showing ???, then a non-empty alias, then the
        // character's own name.
        string name = this.Character.Data.Name;
        if (_sayData.IsNameHidden)
            name = "???";
        else if (!string.IsNullOrEmpty(_sayData.Alias))
            name = _sayData.Alias;

        // The callback is set before SetUpDialog so it is in place even if the box finishes setup
        // during that call.
        SayBox.OnDialogSetUp = FinishSetUpDialog;
        SayBox.SetUpDialog(name,_sayData.Dialog,_sayData.IsThinking,_sayData.CharacterName);
    }

    void FinishSetUpDialog()
    {
        // Sprites and atlases are reloaded only when the box holds different body, eyes or mouth
        // ids. A missing body visual becomes a default CharaVisual so its positions can still be
        // read.
        if (!SayBox.IsAssetSame(this.Character.Data.BodyId, this.Character.Data.EyesId, this.Character.Data.MouthId))
        {
            CharaVisual body = this.Character.GetBodyVisual();
            if (body == null) body = new CharaVisual();
            SayBox.SetBodySprite(body.Body, this.Character.Data.BodyId);
            SayBox.SetUpAtlas(
                this.Character.GetEyesVisual(),
                this.Character.GetMouthVisual(),
                body.EyesPosition,
                body.MouthPosition,
                this.Character.Data.EyesId,
                this.Character.Data.MouthId
                );
        }
        SayBoxViewer.Instance.ActivateBox(SayBox, _sayData.ExpressionName,StartWrite);
    }

    void StartWrite()
    {
        _isPlaying = true;
        SayBox.OnWriteCompleted += FinishCommand;

        _isExecuting = true;
        SayBox.StartWrite();

        // Under fast-forward the first ForceEnd completes the writing and the second advances. If
        // writing already finished during StartWrite, the single remaining call advances.
        if (_fastForward)
        {
            if (!_hasFinishWriting)
            {
                ForceEnd();
            }
            ForceEnd();
        }
    }

   /// <summary>
   /// Only marks the line as written; advancing waits for a further ForceEnd.
   /// </summary>
   void FinishCommand()
    {
        SayBox.OnWriteCompleted -= FinishCommand;
        _isPlaying = false;
        _hasFinishWriting = true;
    }

    void SetFastForward(bool fastForward)
    {
        _fastForward = fastForward;
        SayBoxViewer.Instance.SetFastForward(fastForward);

        if (_fastForward && _isExecuting)
        {
            if(!_hasFinishWriting)
            {
                ForceEnd();
            }
            ForceEnd();
        }
    }

    void SetSkip(bool isSkip)
    {
        if (isSkip && _isExecuting)
        {
            if (!_hasFinishWriting)
            {
                ForceEnd();
            }
            ForceEnd();
        }
    }

    void Skip(Say say)
    {
        VisnovController.Instance.PlayNextCommand();
    }
}
