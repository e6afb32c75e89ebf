/*
 * Drives one character's face: the eye and mouth Animators play states built from an expression
 * name and the Id suffix, and the eye and mouth sprites show pixels copied into shared default
 * textures. ChangeExpression must come first because every later mouth call reads the stored
 * expression. It starts a self-restarting eye loop that fires the expression trigger every 2 to 3
 * seconds. Dialogue code then switches the mouth between the talking state (PlayMouthAnimation)
 * and the idle state (StopMouthAnimation, after a short delay). The bool overload of StopCoroutine
 * tears down both pending coroutines and leaves the mouth idle.
 */
using System.Collections;
using UnityEngine;

public class FaceAnimator : MonoBehaviour
{
    public Animator EyesAnimator;
    public Animator MouthAnimator;
    public Texture2D DefaultEyeTexture;
    public Texture2D DefaultMouthTexture;
    public UI2DSprite EyesSprite;
    public UI2DSprite MouthSprite;
    public string Id;
    public Transform EyesPosition;
    public Transform MouthPosition;

    private string _bodyAssetId;
    private string _currentExpression;
    private Coroutine _eyesCoroutine = null;
    private Coroutine _stopCoroutine = null;

    public string BodyAssetId
    {
        get { return _bodyAssetId; }
        set { _bodyAssetId = value; }
    }

    /// <summary>
    /// Builds state names by concatenation. For example, expression "smile" with Id "2" plays
    /// "eyes-smile2" and "mouth-smile-idle2". The previous eye loop is stopped first, so only one
    /// loop ever runs for this component.
    /// </summary>
    public void ChangeExpression(string expression)
    {
        _currentExpression = expression;

        if (_eyesCoroutine != null)
        {
            StopCoroutine(_eyesCoroutine);
            _eyesCoroutine = null;
        }

        // The eyes stay frozen on the new state until the first 2 to 3 second wait inside
        // DoPlayEyes ends and sets speed back to 1.
        EyesAnimator.speed = 0f;

        // Unity cannot start coroutines on an inactive object, so nothing plays while the face is
        // hidden. The expression is still stored for later calls.
        if (gameObject.activeInHierarchy)
        {
            EyesAnimator.Play(string.Format("{0}{1}{2}", "eyes-", _currentExpression, Id));
            _eyesCoroutine = StartCoroutine(DoPlayEyes());
            MouthAnimator.Play(string.Format("{0}{1}{2}{3}", "mouth-", _currentExpression, "-idle", Id));
        }
    }

    /// <summary>
    /// Do the playing of eyes animation. Waits 2 - 3 second before playing the eyes animation.
    /// </summary>
    private IEnumerator DoPlayEyes()
    {
        // Each pass fires the trigger and waits a random 2 to 3 seconds. It then starts a fresh
        // copy of itself and stores it in _eyesCoroutine, so StopCoroutine always cancels the copy
        // that is currently waiting.
        EyesAnimator.SetTrigger(_currentExpression);

        yield return new WaitForSeconds(Random.Range(2f, 3f));

        EyesAnimator.speed = 1f;

        _eyesCoroutine = StartCoroutine(DoPlayEyes());
    }

    /// <summary>
    /// Play the mouth swaying animation. Called on every dialogue.
    /// </summary>
    public void PlayMouthAnimation()
    {
        MouthAnimator.Play(string.Format("{0}{1}{2}", "mouth-", _currentExpression, Id));
    }

    /// <summary>
    /// Stop the mouth animation.
    /// </summary>
    public void StopMouthAnimation()
    {
        // Cancels any earlier pending return to idle, so a burst of calls returns the mouth to
        // idle only once, 0.1 s after the last call.
        if (_stopCoroutine != null)
        {
            StopCoroutine(_stopCoroutine);
            _stopCoroutine = null;
        }

        if (gameObject.activeInHierarchy)
        {
            _stopCoroutine = StartCoroutine(StopMouthAnimation_());
        }
    }

    /// <summary>
    /// Return the animation to idle.
    /// </summary>
    private IEnumerator StopMouthAnimation_()
    {
        yield return new WaitForSeconds(0.1f);

        MouthAnimator.Play(string.Format("{0}{1}{2}{3}", "mouth-", _currentExpression, "-idle", Id));
    }

    /// <summary>
    /// Update face's eye texture.
    /// </summary>
    public void UpdateEyeTexture(Texture2D eyeTexture)
    {
        // A missing texture or one of a different width hides the sprite with alpha 0 and copies
        // in a blank texture of the default size. Only the width is compared.
        if (eyeTexture == null || DefaultEyeTexture.width != eyeTexture.width)
        {
            EyesSprite.alpha = 0f;
            eyeTexture = new Texture2D(DefaultEyeTexture.width, DefaultEyeTexture.height, TextureFormat.ARGB32, false);
        }
        else
        {
            EyesSprite.alpha = 1f;
        }

        Color32[] colors = eyeTexture.GetPixels32();
        // Pixels are written into DefaultEyeTexture itself instead of swapping the sprite's
        // texture, so everything using that texture sees the change once Apply uploads it.
        DefaultEyeTexture.SetPixels32(colors);
        DefaultEyeTexture.Apply();
    }

    /// <summary>
    /// Update face's mouth texture.
    /// </summary>
    public void UpdateMouthTexture(Texture2D mouthTexture)
    {
        // Same rule as UpdateEyeTexture. A null or different-width texture hides the mouth sprite
        // and copies a blank default-sized texture in its place.
        if (mouthTexture == null || DefaultMouthTexture.width != mouthTexture.width)
        {
            MouthSprite.alpha = 0f;
            mouthTexture = new Texture2D(DefaultMouthTexture.width, DefaultMouthTexture.height, TextureFormat.ARGB32, false);
        }
        else
        {
            MouthSprite.alpha = 1f;
        }

        Color32[] colors = mouthTexture.GetPixels32();
        DefaultMouthTexture.SetPixels32(colors);
        DefaultMouthTexture.Apply();
    }

    /// <summary>
    /// Overloads StopCoroutine with a bool. The inner calls pass a Coroutine and therefore reach
    /// Unity's own method. With stopEyes false the eye loop keeps running while the mouth is forced
    /// to idle and any delayed idle is cancelled.
    /// </summary>
    public void StopCoroutine(bool stopEyes = true)
    {
        if (stopEyes)
        {
            if (_eyesCoroutine != null)
            {
                StopCoroutine(_eyesCoroutine);
                _eyesCoroutine = null;
            }
        }

        MouthAnimator.Play(string.Format("{0}{1}{2}{3}", "mouth-", _currentExpression, "-idle", Id));

        if (_stopCoroutine != null)
        {
            StopCoroutine(_stopCoroutine);
            _stopCoroutine = null;
        }
    }
}
