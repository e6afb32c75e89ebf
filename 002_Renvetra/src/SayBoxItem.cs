/*
 * Runs one dialog box: the speaker name, the typed text, a background that resizes to the text, a
 * thinking or normal pointer, the portrait, and the face and emotion animators. When the box is
 * visible, SetUpDialog goes through DoSetupDialog, which first animates the box out if the speaker
 * changed. _SetUpDialog then measures the text, with a height tween when the box is visible and
 * the speaker is unchanged, or at once otherwise. FinalSetup stores the plain text and raises
 * OnDialogSetUp. StartWrite hands that stored text to the Writer and raises OnWriteCompleted when
 * typing ends. _hasSameName, set by DoSetupDialog, also steers the expression and box methods.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SayBoxItem : MonoBehaviour
{

    public UnityAction OnDialogSetUp = delegate { };
    public UnityAction OnWriteCompleted = delegate { };

    /// <summary>
    /// The background height is the label height plus DialogHeightDiff, but never less than
    /// MinDialogHeight. A 20-high label gives 95, which is raised to 105; a 60-high label gives
    /// 135.
    /// </summary>
    public int DialogHeightDiff = 75;
    public int MinDialogHeight = 105;
    public int DialogBottomAnchor = -47;

    public GameObject Container;
    public UILabel Name;
    public UILabel Dialog;
    public UISprite DialogBG;
    public UI2DSprite Portrait;
    public GameObject PortraitContainer;
    public GameObject NormalPointer;
    public GameObject ThinkingPointer;
    public GameObject EmotContainer;
    public Writer Writer;
    public BoxAnimator BoxAnimator;
    public FaceAnimator FaceAnimator;
    public EmotionBoxAnimator EmotionAnimator;

    private Coroutine _writerCoroutine;
    private string _text;
    private string _prevExpression = "default";
    private string _rawName;
    private string _displayName;
    private bool _fastForwarded;
    /// <summary>
    /// Starts true, so a box that has had no speaker yet behaves as if the speaker were unchanged.
    /// </summary>
    private bool _hasSameName = true;
    private bool _hasSameExpression;
    private WaitForSeconds _closeAnimation;
    private WaitForSeconds _waitPoint3Seconds;
    private WaitForSeconds _waitPoint1Seconds;

    private string _bodyId;
    private string _eyesId;
    private string _mouthId;

    void Awake()
    {
        if(FaceAnimator != null)
        {
            // The mouth animates while the Writer types and stops when the Writer pauses or stops.
            Writer.OnStart += FaceAnimator.PlayMouthAnimation;
            Writer.OnPause += FaceAnimator.StopMouthAnimation;
            Writer.OnResume += FaceAnimator.PlayMouthAnimation;
            Writer.OnStop += FaceAnimator.StopMouthAnimation;
        }

        Dialog.text = string.Empty;
    }

    void Start()
    {
        _closeAnimation = new WaitForSeconds(BoxAnimator.GetOutClipLength());
        _waitPoint3Seconds = new WaitForSeconds(0.3f);
        _waitPoint1Seconds = new WaitForSeconds(0.1f);
    }

    public void SetBodySprite(Sprite portrait, string bodyId)
    {
        if (Portrait != null)
        {
            // A null sprite hides the portrait and emotion containers and keeps the previous
            // _bodyId.
            if (portrait == null)
            {
                DeactivatePortrait();
            }
            else
            {
                ActivatePortrait();
                Portrait.sprite2D = portrait;
                _bodyId = bodyId;
            }
        }
    }

    public void SetUpDialog(string name, string text, bool isThinking, string charaName)
    {
        // With no Container, the box's own GameObject counts as its visible part; the same test
        // recurs in the methods below.
        if (Container == null && gameObject.activeSelf ||
            Container != null && Container.activeSelf)
        {
            // A visible box may need to play its out animation first, so its setup runs in a
            // coroutine; a hidden box is set up at once.
            StartCoroutine(DoSetupDialog(name, text, isThinking, charaName));
        }
        else
        {
            _SetUpDialog(name, text, isThinking, charaName);
        }
    }

    private void _SetUpDialog(string name, string text, bool isThinking, string charaName)
    {
        if (Name != null)
        {
            // The name label changes for a first speaker, for a new speaker, or for the same
            // speaker whose resolved display name differs. This comparison is case-sensitive,
            // unlike the one in DoSetupDialog.
            if (string.IsNullOrEmpty(_rawName)
            || _rawName != charaName 
            || (_rawName == charaName && _displayName != TextTagParser.ReplaceVariable(name)))
            {
                Name.text = TextTagParser.ReplaceVariable(name);
            }
        }

        // Only a visible box with an unchanged speaker gets the animated resize. Otherwise the
        // background follows the label directly through its anchor.
        if ((Container == null && gameObject.activeSelf ||
           Container != null && Container.activeSelf) && _hasSameName)
        {
            AdjustBoxSize(name, isThinking, text, charaName);
        }
        else
        {
            if (DialogBG != null)
            {
                DialogBG.bottomAnchor.Set(Dialog.transform, 0, DialogBottomAnchor);
            }

            Dialog.text = string.Empty;
            Dialog.overflowMethod = UILabel.Overflow.ResizeHeight;
            // The text is wrapped in an NGUI colour tag with zero alpha, so the label can grow to
            // the text's height while showing nothing.
            Dialog.text = "[ffffff00]" + TextTagParser.ReplaceVariable(text) + "[-]";
            Dialog.overflowMethod = UILabel.Overflow.ClampContent;

            FinalSetup(name, isThinking, charaName);
        }
    }

    private void FinalSetup(string name, bool isThinking, string charaName)
    {
        string processed = Dialog.processedText;
        Dialog.text = string.Empty;
        _rawName = charaName;
        _displayName = TextTagParser.ReplaceVariable(name);
        // The wrapper added before measuring is 10 characters in front and 3 behind. For
        // "[ffffff00]Hi[-]" the two removals leave "Hi". The text is taken from processedText, so
        // the stored copy is the text as the label laid it out.
        _text = processed.Remove(0, 10);
        _text = _text.Remove(_text.Length - 3, 3);
        if (ThinkingPointer != null)
        {
            // Assumes NormalPointer is assigned whenever ThinkingPointer is.
            ThinkingPointer.SetActive(isThinking);
            NormalPointer.SetActive(!isThinking);
        }

        OnDialogSetUp();
    }

    private void AdjustBoxSize(string name, bool isThinking, string text, string charaName)
    {
        if (DialogBG != null)
        {
            // The bottom anchor is detached but keeps its current offset, so the height tween
            // alone sets the background's height.
            DialogBG.bottomAnchor.Set(null, 0, DialogBG.bottomAnchor.absolute);
        }

        Dialog.overflowMethod = UILabel.Overflow.ResizeHeight;
        Dialog.text = "[ffffff00]" + TextTagParser.ReplaceVariable(text) + "[-]";
        Dialog.overflowMethod = UILabel.Overflow.ClampContent;

        if (DialogBG != null)
        {
            // When the background already has the target height, no tween runs and FinalSetup,
            // with OnDialogSetUp, happens at once. Otherwise both wait for the 0.3 s tween to
            // finish.
            if (DialogBG.height != Dialog.height + DialogHeightDiff)
            {
                if ((Dialog.height + DialogHeightDiff) >= MinDialogHeight)
                {
                    TweenHeight tween = TweenHeight.Begin(DialogBG, 0.3f, Dialog.height + DialogHeightDiff);
                    tween.SetOnFinished(delegate
                    {
                        FinalSetup(name, isThinking, charaName);
                    });
                }
                else
                {
                    TweenHeight tween = TweenHeight.Begin(DialogBG, 0.3f, MinDialogHeight);
                    tween.SetOnFinished(delegate
                    {
                        FinalSetup(name, isThinking, charaName);
                    });
                }
                
            }
            else
            {
                FinalSetup(name, isThinking, charaName);
            }
        }
        else
        {
            FinalSetup(name, isThinking, charaName);
        }
    }

    private IEnumerator DoSetupDialog(string name, string text, bool isThinking, string charaName)
    {
        if(Name != null && !string.IsNullOrEmpty(_rawName))
        {
            if (Container == null && gameObject.activeSelf ||
                Container != null && Container.activeSelf)
            {
                // Check chara name
                if(!_rawName.Equals(charaName, System.StringComparison.OrdinalIgnoreCase))
                {
                    _hasSameName = false;
                    BoxAnimator.AnimateOut();
                    yield return _closeAnimation;
                }
                else {
                    _hasSameName = true;
                }
            }
        }

        // Setup dialog
        _SetUpDialog(name, text, isThinking, charaName);
    }

    public void SetUpAtlas(Texture2D eyes, Texture2D mouth, Vector2 eyePos, Vector2 mouthPos, string eyesId, string mouthId)
    {
        // Without a FaceAnimator the eye and mouth ids are not stored either, and IsAssetSame then
        // compares against the old ones.
        if (FaceAnimator == null) return;

        _eyesId = eyesId;
        _mouthId = mouthId;
        FaceAnimator.UpdateEyeTexture(eyes);
        FaceAnimator.EyesPosition.localPosition = eyePos;
        FaceAnimator.UpdateMouthTexture(mouth);
        FaceAnimator.MouthPosition.transform.localPosition = mouthPos;
    }

    public void SetUpExpression(string expressionId)
    {
        // The same speaker with the same expression, ignoring case, is reapplied at once; anything
        // else goes through the delayed switch.
        if (_hasSameName && _prevExpression.ToLower() == expressionId.ToLower())
        {
            _hasSameExpression = true;
            if (FaceAnimator != null)
            {
                FaceAnimator.ChangeExpression(expressionId.ToLower());
            }

            if(EmotionAnimator != null)
            {
                EmotionAnimator.Animate(expressionId.ToLower());
            }
        }
        else {
            _hasSameExpression = false;
            StartCoroutine(WaitChangeExpression(expressionId));
        }
    }

    IEnumerator WaitChangeExpression(string expressionId)
    {
        // A new speaker first shows the default face, while the same speaker holds the previous
        // expression. Either way the new expression, for example angry after smile, appears 0.3 s
        // later and becomes _prevExpression.
        if (!_hasSameName)
        {
            if (FaceAnimator != null)
            {
                FaceAnimator.ChangeExpression("default");
            }

            if (EmotionAnimator != null)
            {
                EmotionAnimator.Animate("default");
            }
        }
        else
        {
            if (FaceAnimator != null)
            {
                FaceAnimator.ChangeExpression(_prevExpression);
            }

            if (EmotionAnimator != null)
            {
                EmotionAnimator.Animate(_prevExpression);
            }
        }
        yield return _waitPoint3Seconds;
        _prevExpression = expressionId.ToLower();
        if (FaceAnimator != null)
        {
            FaceAnimator.ChangeExpression(expressionId.ToLower());
        }

        if (EmotionAnimator != null)
        {
            EmotionAnimator.Animate(expressionId.ToLower());
        }
    }

    public void ActivateBox()
    {
        if (Container == null && gameObject.activeSelf ||
          Container != null && Container.activeSelf)
        {
            // A visible box plays its in animation only after DoSetupDialog has animated it out
            // for a speaker change.
            if (!_hasSameName)
            {
                BoxAnimator.AnimateIn();
            }
        }

        if (Container == null)
        {
            gameObject.SetActive(true);
        }
        else
        {
            Container.SetActive(true);
        }
    }

    public void DeactivateBox()
    {
        Dialog.text = string.Empty;

        if (FaceAnimator != null)
        {
            // FaceAnimator is told whether the box is its own GameObject or lives under a separate
            // Container.
            if(Container == null)
            {
                FaceAnimator.StopCoroutine(true);
            }
            else
            {
                FaceAnimator.StopCoroutine(false);
            }
        }

        if (Container == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Container.SetActive(false);
        }
    }

    public void ActivatePortrait()
    {
        if (PortraitContainer != null)
        {
            PortraitContainer.SetActive(true);
        }

        if(EmotContainer != null)
        {
            EmotContainer.SetActive(true);
        }
    }

    public void DeactivatePortrait()
    {
        if (PortraitContainer != null)
        {
            PortraitContainer.SetActive(false);
        }

        if (EmotContainer != null)
        {
            EmotContainer.SetActive(false);
        }
    }

    public void StartWrite()
    {
        // A running write is stopped before a new one starts, so two Writer runs never type into
        // the same label.
        if (_writerCoroutine != null)
        {
            Writer.StopAnimation();
            StopCoroutine(_writerCoroutine);
            _writerCoroutine = null;
        }
        _writerCoroutine = StartCoroutine(DoStartWrite());
    }

    IEnumerator DoStartWrite()
    {
        if (ThinkingPointer != null)
        {
            // The Writer gets the stored _text and whether the thinking pointer is shown; without
            // a thinking pointer it gets false.
            Writer.RegisterData(Dialog, Name, _text, ThinkingPointer.activeSelf);
        }
        else
        {
            Writer.RegisterData(Dialog, Name, _text, false);
        }
        
        // The 0.1 s pauses come before and after the typing. OnWriteCompleted fires only if
        // StopWriter or a new StartWrite has not stopped this coroutine.
        yield return _waitPoint1Seconds;
        yield return StartCoroutine(Writer.Write());
        yield return _waitPoint1Seconds;
        OnWriteCompleted();
    }

    public void StopWriter()
    {
        Writer.StopAnimation();
        if (_writerCoroutine != null)
        {
            StopCoroutine(_writerCoroutine);
            _writerCoroutine = null;
        }
    }

    public void SetFastForwarded(bool fastForward)
    {
        _fastForwarded = fastForward;
        if (fastForward)
        {
            BoxAnimator.Animator.speed = 2f;
        }
        else
        {
            BoxAnimator.Animator.speed = 1f;
        }
    }

    public bool IsAssetSame(string bodyId, string eyesId, string mouthId)
    {
        // All three ids must match. Before any setup they are all null, so a call with three nulls
        // returns true.
        if (bodyId == _bodyId && eyesId == _eyesId && mouthId == _mouthId)
        { 
            return true;
        }
        return false;
    }

}
