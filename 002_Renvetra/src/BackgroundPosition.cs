/*
 * Moves the two background containers together between Left and Right anchor objects, either
 * instantly or with linear DOTween tweens, as a scene-wide single instance. The slide methods
 * chain SlideComplete onto BackgroundContainer's tween, which waits half a second in a coroutine
 * and then raises OnSlided; AutoAdjustLeft tweens the same way without that callback.
 * ForceFinishSlide jumps any running tweens on both containers to their end and removes them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class BackgroundPosition : MonoBehaviour {
    private static BackgroundPosition _instance;
    public static BackgroundPosition Instance
    {
        get { return _instance; }
    }
    
    public GameObject BackgroundContainer;
    public GameObject BackgroundContainer2;
    public GameObject Left;
    public GameObject Right;

    public UnityAction OnSlided = delegate { };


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

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    [ContextMenu("Move Left")]
    public void MoveToLeft() {
        BackgroundContainer2.transform.position = this.Left.transform.position;
        this.BackgroundContainer.transform.position = this.Left.transform.position;
    }

    [ContextMenu("Move Right")]
    public void MoveToRight() {
        this.BackgroundContainer2.transform.position = this.Right.transform.position;
        this.BackgroundContainer.transform.position = this.Right.transform.position;
    }

    public void AutoAdjustLeft(float duration) {
        this.BackgroundContainer2.transform.DOMove(this.Left.transform.position, duration).SetEase(Ease.Linear);
        this.BackgroundContainer.transform.DOMove(this.Left.transform.position, duration + 0.01f).SetEase(Ease.Linear);
    }

    public void SlideToLeft(float duration) {
        BackgroundContainer2.transform.DOMove(Left.transform.position, duration).SetEase(Ease.Linear);
        // BackgroundContainer's tween runs 0.01 s longer, so its OnComplete fires after both
        // containers have arrived; a duration of 1 gives 1.00 s and 1.01 s.
        BackgroundContainer.transform.DOMove(Left.transform.position, duration + 0.01f)
            .SetEase(Ease.Linear)
            .OnComplete(SlideComplete);
    }

    public void SlideToRight(float duration) {
        BackgroundContainer2.transform.DOMove(Right.transform.position, duration).SetEase(Ease.Linear);
        BackgroundContainer.transform.DOMove(Right.transform.position, duration + 0.01f)
            .SetEase(Ease.Linear)
            .OnComplete(SlideComplete);
    }

    public void SlideComplete() {
        StartCoroutine(WaitCoolDown());
    }

    /// <summary>
    /// The half-second pause delays OnSlided after the movement itself has finished.
    /// </summary>
    private IEnumerator WaitCoolDown()
    {
        yield return new WaitForSeconds(.5f);

        OnSlided.Invoke();
    }

    public void ForceFinishSlide() {
        // DOComplete moves the tweens to their end positions first, then DOKill removes them, so
        // the containers end where the slide would have put them.
        BackgroundContainer2.transform.DOComplete();
        BackgroundContainer2.transform.DOKill();

        BackgroundContainer.transform.DOComplete();
        BackgroundContainer.transform.DOKill();
    }
}
