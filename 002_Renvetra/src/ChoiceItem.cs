/*
 * Drives one choice button slot. SetChoice fills the slot and animates it in; Clear or
 * ClearSelected animate it out and free it; the click, press and release handlers forward input. A
 * slot counts as free as soon as it is cleared, even while its out-animation still plays, so the
 * owner can reuse it before it hides. Clicks pass the choice data to OnClicked at most once, until
 * CanBeClicked is set true again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChoiceItem : MonoBehaviour {
    public UILabel ChoiceText;
    public UILabel PriceText;

    public GameObject PremiumContainer;
    public GameObject NormalContainer;

    public GameObject PremiumNormal;
    public GameObject PremiumPressed;

    public GameObject Normal;
    public GameObject Pressed;

    public BoxAnimator Animator;
    public BoxAnimator SelectedAnimator;

    public string IdleAnimation = "idle Choice";

    public UnityAction<Choice> OnClicked = (Choice data) => {};
    public UnityAction<ChoiceItem> OnUnclickedOther = (ChoiceItem item) => {};
    public UnityAction OnClearAll = () => {};

    private GameObject _parent;
    private Choice _data;

    private bool _isClicked;
    /// <summary>
    /// Turned off while the in-animation plays and after a click. OnChoiceClicked, PressButton and
    /// ReleaseButton all check it; ForceClick does not.
    /// </summary>
    public bool CanBeClicked = true;

    private bool _isAvailable = true;

    //--------------------------- PROPERTIES ---------------------------//
    public bool IsAvailable {
        get { return _isAvailable; }
    }

    public GameObject Parent {
        get { return _parent; }
        set { _parent = value; }
    }

    public Choice Data {
        get { return _data; }
        set { _data = value; }
    }

    //--------------------------- PUBLIC ---------------------------//
    public void SetChoice(string text, int price) {
        // A positive price shows the premium layout with the price, and the label's right edge
        // moves 128 units in from its anchor instead of 30. For example, price 5 shows "5"; a
        // price of 0 or less uses the normal layout.
        if(price > 0) {
            PriceText.text = price + string.Empty;
            PremiumContainer.SetActive(true);
            NormalContainer.SetActive(false);
            
            ChoiceText.rightAnchor.Set(1, -128);
        } else {
            PremiumContainer.SetActive(false);
            NormalContainer.SetActive(true);

            ChoiceText.rightAnchor.Set(1, -30);
        }

        // Marking the slot as taken here keeps ChoiceViewer.GetChoice from returning it again.
        _isAvailable = false;
        ChoiceText.text = TextTagParser.ReplaceVariable(text);
        CanBeClicked = false;
        // A slot freed a moment ago may still be animating out: that animation stops here and the
        // in-animation plays again, so it does not hide this choice when it ends.
        StopAllCoroutines();
        gameObject.SetActive(true);
        Animator.AnimateIn();
        StartCoroutine(WaitInAnim());
    }

    private IEnumerator WaitInAnim() {
        // Clicks unlock only after the in-clip length has passed.
        yield return new WaitForSeconds(Animator.GetInClipLength());
        CanBeClicked = true;
    }

    public void Clear() {
        // The slot is free at once, but the object is hidden only when DoAnimOut finishes.
        _isAvailable = true;
        _isClicked = false;
        _data = null;
        StartCoroutine(DoAnimOut());
    }

    private IEnumerator DoAnimOut() {
        Animator.AnimateOut();
        yield return new WaitForSeconds(Animator.GetOutClipLength());
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Works like Clear but plays the selected animator's out clip; ChoiceViewer uses it for the
    /// chosen slot.
    /// </summary>
    public void ClearSelected() {
        _isAvailable = true;
        _isClicked = false;
        _data = null;
        StartCoroutine(DoAnimOutSelected());
    }

    private IEnumerator DoAnimOutSelected() {
        SelectedAnimator.AnimateOut();
        yield return new WaitForSeconds(SelectedAnimator.GetOutClipLength());
        gameObject.SetActive(false);
    }

    public void OnChoiceClicked() {
        if(CanBeClicked) {
            CanBeClicked = false;
            OnClicked(Data);
        }
    }

    /// <summary>
    /// Bypasses CanBeClicked, so it fires even when clicks are locked, as on timeout.
    /// </summary>
    public void ForceClick() {
        OnClicked(Data);
    }

    public void ChangeState(bool isClicked) {
        _isClicked = isClicked;
        // Swaps the pressed and normal sprites inside whichever container SetChoice activated.
        if(PremiumContainer.activeSelf) {
            PremiumPressed.SetActive(_isClicked);
            PremiumNormal.SetActive(!_isClicked);
        } else {
            Pressed.SetActive(_isClicked);
            Normal.SetActive(!_isClicked);
        }
    }

    public void SetFastForward(bool fastForward) {
        if(fastForward) {
            Animator.Animator.speed = 2f;
        } else {
            Animator.Animator.speed = 1f;
        }
    }

    public void PressButton() {
        if(CanBeClicked) {
            SelectedAnimator.AnimateIn();
        }
    }

    public void ReleaseButton() {
        if(CanBeClicked) {
            // Returns the main animator to the idle state named by IdleAnimation.
            Animator.Animator.Play(IdleAnimation);
        }
    }
}
