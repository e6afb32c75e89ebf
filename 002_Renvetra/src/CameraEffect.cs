/*
 * Drives a full-screen UITexture overlay to fade the view, as a scene-wide single instance. One
 * Fade overload steps the alpha itself in a coroutine from a given start to a target over a
 * duration, then calls an optional Action. The other sets the overlay colour and runs an NGUI
 * TweenAlpha, or sets the alpha at once when the duration is not positive, then runs an
 * EventDelegate callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class CameraEffect : MonoBehaviour
{
    // Reference Variable
    private static CameraEffect _instance;
    public static CameraEffect Instance
    {
        get { return _instance; }
    }

    // Serialize Variable
    public UITexture ScreenFade;

    // Normal Variable
    private float _fadeAlpha;

    // Method Unity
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

    // Method Custom
    public virtual void Fade(float startAlpha, float targetAlpha, float fadeDuration, Action fadeAction)
    {
        _fadeAlpha = startAlpha;
        StartCoroutine(FadeInternal(targetAlpha, fadeDuration, fadeAction));
    }

    public virtual void Fade(Color color, float targetAlpha, float fadeDuration, EventDelegate.Callback fadeAction) {
        ScreenFade.color = color;

        if (fadeDuration > 0) {
            // Starts from the opposite end: a positive target (fading in) starts at 0, a target of
            // 0 starts at 1; the tween gets 0.1 s extra.
            ScreenFade.alpha = targetAlpha > 0f ? 0 : 1;
            TweenAlpha.Begin(ScreenFade.gameObject, fadeDuration + 0.1f, targetAlpha, 0).SetOnFinished(fadeAction);
        }
        else {
            ScreenFade.alpha = targetAlpha;
            // On this path the callback is invoked directly, so fadeAction must be non-null.
            fadeAction.Invoke();
        }
    }

    protected virtual IEnumerator FadeInternal(float targetAlpha, float fadeDuration, Action fadeAction)
    {
        var startAlpha = _fadeAlpha;
        var timer = 0f;

        // Equal start and target, like a zero duration, skip the loop: the code below just applies
        // the target after at most one frame.
        if (Mathf.Approximately(startAlpha, targetAlpha))
        {
            yield return null;
        }
        else
        {
            while (timer < fadeDuration)
            {
                // t is read before the timer advances, so the first frame shows the start alpha;
                // with 1 s at 0.25 s per frame t runs 0, 0.25, 0.5, 0.75 and the target is set
                // after the loop.
                var t = timer / fadeDuration;
                timer += Time.deltaTime;
                t = Mathf.Clamp01(t);
                _fadeAlpha = Mathf.Lerp(startAlpha, targetAlpha, t);
                ScreenFade.alpha = _fadeAlpha;
                yield return null;
            }
        }

        // Lands on the target even if the last frame did not reach it.
        _fadeAlpha = targetAlpha;
        ScreenFade.alpha = _fadeAlpha;
        if (fadeAction != null)
        {
            fadeAction();
        }
    }
}
