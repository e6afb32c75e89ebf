/*
 * Switches between four dialog boxes, keyed "left", "right", "narration" and "cg" in Awake, so
 * that only one is shown at a time. ActivateBox animates out and deactivates each other active
 * box, one after another, before it shows the target and sets its expression. HideAllBox does the
 * same for every active box, then sets HasHideAll and raises OnAllHidden. SetFastForward passes
 * the flag on to all four boxes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SayBoxViewer : MonoBehaviour
{

    public UnityAction OnAllHidden = delegate { };
    
    public SayBoxItem LeftSayBox;
    public SayBoxItem RightSayBox;
    public SayBoxItem NarratorSayBox;
    public SayBoxItem CGSayBox;
    public Dictionary<string, SayBoxItem> DialogBoxes;
    private bool _hasHideAll;

    #region Singleton Implementation

    private static SayBoxViewer _instance;

    public static SayBoxViewer Instance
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
            _instance = this;
            // Only the surviving instance builds the lookup, so a destroyed duplicate never has
            // one.
            DialogBoxes = new Dictionary<string, SayBoxItem>();
            DialogBoxes.Add("left", LeftSayBox);
            DialogBoxes.Add("right", RightSayBox);
            DialogBoxes.Add("narration", NarratorSayBox);
            DialogBoxes.Add("cg", CGSayBox);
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


    public void ActivateBox(SayBoxItem box, string expression, System.Action onComplete)
    {
        StartCoroutine(DoActivateBox(box, expression, onComplete));
    }

    IEnumerator DoActivateBox(SayBoxItem box, string expression, System.Action onComplete)
    {
        foreach(string key in DialogBoxes.Keys)
        {
            if (DialogBoxes[key] != box && DialogBoxes[key].gameObject.activeSelf)
            {
                DialogBoxes[key].BoxAnimator.AnimateOut();
                // Boxes close one at a time. With left and narration showing and right as the
                // target, onComplete comes after both out clips plus right's in clip, less 0.1 s.
                yield return new WaitForSeconds(DialogBoxes[key].BoxAnimator.GetOutClipLength());
                DialogBoxes[key].DeactivateBox();
            }
        }

        box.ActivateBox();
        box.SetUpExpression(expression);
        yield return new WaitForSeconds(box.BoxAnimator.GetInClipLength() - 0.1f);
        onComplete();
    }

    public void HideAllBox()
    {
        // Cleared first so that HasHideAll reads false while the boxes are still closing.
        _hasHideAll = false;
        StartCoroutine(DoHideBoxes());
    }

    public IEnumerator DoHideBoxes()
    {
        foreach (string key in DialogBoxes.Keys)
        {
            if (DialogBoxes[key].gameObject.activeSelf)
            {
                DialogBoxes[key].BoxAnimator.AnimateOut();
                yield return new WaitForSeconds(DialogBoxes[key].BoxAnimator.GetOutClipLength());
                DialogBoxes[key].DeactivateBox();
            }
        }
        _hasHideAll = true;
        OnAllHidden();
    }

    public void SetFastForward(bool fastForward)
    {
        foreach (string key in DialogBoxes.Keys)
        {
            DialogBoxes[key].SetFastForwarded(fastForward);
        }
    }

}
