/*
 * Fades a full-screen texture between clear and black over FadeDuration seconds and then runs a
 * callback; StayBlack pins it black, so later fade-to-normal requests run their callback at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PanelCurtain : MonoBehaviour {
    public GameObject Container;
    public UITexture ScreenFade;
    public bool _isStayBlack = false;

    public float FadeDuration = 0.2f;

    public void StayBlack()
    {
        ScreenFade.alpha = 1;
        _isStayBlack = true;
    }

    public void FadeToBlack(UnityAction onEnd)
    {
        if(ScreenFade != null)
        {
            StartCoroutine(Fade(0, 1, onEnd));
        }
        else
        {
            onEnd();
        }
    }

    public void FadeToNormal(UnityAction onEnd)
    {
        // Nothing in this class clears the flag, so after StayBlack the curtain stays black while
        // callers still continue.
        if(_isStayBlack)
        {
            onEnd();
            return;
        }
        if (ScreenFade != null)
        {
            StartCoroutine(Fade(1, 0, onEnd));
        }
        else
        {
            onEnd();
        }
    }

    private IEnumerator Fade(int start, int end, UnityAction onEnd)
    {
        Container.SetActive(true);
        ScreenFade.alpha = start;
        float startAlpha = start;
        float timer = 0f;
        float fadeAlpha;
        if (Mathf.Approximately(startAlpha, end))
            yield return null;
        else
        {

            float t;
            while (timer < FadeDuration)
            {
                // t is taken before the timer advances, so the first frame draws the start alpha;
                // with 0.2 s and 0.05 s frames, alpha runs about 0, 0.25, 0.5, 0.75, then jumps to
                // the end value below.
                t = timer / FadeDuration;
                timer += Time.deltaTime;
                t = Mathf.Clamp01(t);

                fadeAlpha = Mathf.Lerp(startAlpha, end, t);
                ScreenFade.alpha = fadeAlpha;
                yield return null;
            }
        }
        fadeAlpha = end;
        ScreenFade.alpha = fadeAlpha;
        if (onEnd != null)
        {
            onEnd();
        }
        // The container is hidden only after fading to clear, so a black curtain keeps covering
        // the view.
        if(end == 0)
        {
            Container.SetActive(false);
        }

    }

}
