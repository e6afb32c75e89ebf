/*
 * Runs the video-call screen: its container, the caller view, the background texture, a coloured
 * fade and two dialog boxes keyed "caller" and "receiver". ActivateBox closes the other active box
 * and waits out its clip before showing the target. It calls onComplete 0.1 s after the target's
 * in clip ends. HideAllBox closes every box that is still active in the hierarchy, then sets
 * HasHideAll and raises OnAllHidden. SetFastForward passes the flag on to both boxes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class VideoCallViewer : MonoBehaviour
{

    public UnityAction OnAllHidden = delegate { };
    
    public GameObject CallContainer;
    public GameObject CallerContainer;
    public BoxAnimator FadeAnimator;
    public UITexture CallBG;
    public UISprite FadeSprite;
    public SayBoxItem CallerSayBox;
    public SayBoxItem PlayerSayBox;
    public Dictionary<string, SayBoxItem> DialogBoxes;
    private bool _hasHideAll;

    #region Singleton Implementation

    private static VideoCallViewer _instance;

    public static VideoCallViewer Instance
    {
        get { return _instance; }
    }

    public bool HasHideAll
    {
        get { return _hasHideAll; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            // Only the surviving instance fills DialogBoxes.
            _instance = this;
            DialogBoxes = new Dictionary<string, SayBoxItem>();
            DialogBoxes.Add("caller", CallerSayBox);
            DialogBoxes.Add("receiver", PlayerSayBox);
        }
        else
            Destroy(this);
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    #endregion


    public void ActivateBox(SayBoxItem box, System.Action onComplete)
    {
        StartCoroutine(DoActivateBox(box, onComplete));
    }

    IEnumerator DoActivateBox(SayBoxItem box, System.Action onComplete)
    {
        foreach (string key in DialogBoxes.Keys)
        {
            if (DialogBoxes[key] != box && DialogBoxes[key].gameObject.activeSelf)
            {
                DialogBoxes[key].BoxAnimator.AnimateOut();
                yield return new WaitForSeconds(DialogBoxes[key].BoxAnimator.GetOutClipLength());
                DialogBoxes[key].DeactivateBox();
            }
        }

        box.ActivateBox();

        // With a 0.5 s in clip, onComplete runs after 0.6 s, once the in animation has finished.
        yield return new WaitForSeconds(box.BoxAnimator.GetInClipLength() + 0.1f);
        onComplete();
    }

    public void HideAllBox()
    {
        // Cleared first so that HasHideAll stays false while the boxes close.
        _hasHideAll = false;
        StartCoroutine(DoHideBoxes());
    }

    public IEnumerator DoHideBoxes()
    {
        foreach (string key in DialogBoxes.Keys)
        {
            // Unlike the activeSelf test in DoActivateBox, activeInHierarchy also skips a box
            // whose parent is inactive. Such a box is neither animated nor waited for.
            if (DialogBoxes[key].gameObject.activeInHierarchy)
            {
                DialogBoxes[key].BoxAnimator.AnimateOut();
                var time = DialogBoxes[key].BoxAnimator.GetOutClipLength();
                yield return new WaitForSeconds(time);
                DialogBoxes[key].DeactivateBox();
            }
        }
        _hasHideAll = true;
        OnAllHidden();
    }

    public void ActivateVideoCall()
    {
        CallContainer.SetActive(true);
    }

    public void DisableVideoCall()
    {
        CallContainer.SetActive(false);
    }

    public void SetBG(Texture2D bg)
    {
        CallBG.mainTexture = bg;
    }

    public void ShowCaller()
    {
        CallerContainer.SetActive(true);
    }

    public void HideCaller()
    {
        CallerContainer.SetActive(false);
    }

    public void FadeInScreen(Color color)
    {
        // The colour is set before AnimateIn starts the fade.
        FadeSprite.color = color;
        FadeAnimator.AnimateIn();
    }

    public void FadeOutScreen()
    {
        FadeAnimator.AnimateOut();
    }

    public void SetFastForward(bool fastForward)
    {
        foreach (string key in DialogBoxes.Keys)
        {
            DialogBoxes[key].SetFastForwarded(fastForward);
        }
    }

}
