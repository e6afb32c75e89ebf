/*
 * One pooled feedback icon that shows for the length of its box's in-animation and then hides
 * itself. IsInactive reports when it is free for reuse. Re-activating while a hide is pending
 * cancels that hide and marks the icon inactive before showing it again.
 */
using System.Collections;
using UnityEngine;

public class IconFeedbackItem : MonoBehaviour
{
	public GameObject Container;
	public UITexture Icon;
	public UILabel Description;
	public BoxAnimator Animator;

    public bool IsInactive
    {
        get { return _isInactive; }
    }

	Coroutine _disableCoroutine;
    /// <summary>
    /// Starts true, so a freshly created item counts as available.
    /// </summary>
    bool _isInactive = true;

	public void SetIcon(Texture2D icon)
	{
		Icon.mainTexture = icon;
	}

	public void SetDesc(string text)
	{
		Description.text = text;
	}

	public void ActivateIcon()
	{
		if (_disableCoroutine != null)
		{
			StopCoroutine(_disableCoroutine);
			DisableIcon();
		}

        _isInactive = false;
		Container.SetActive(true);
		
		_disableCoroutine = StartCoroutine(DoWaitAnimation());
	}

	public void DisableIcon()
	{
		_disableCoroutine = null;
		Container.SetActive(false);
        _isInactive = true;
	}

	private IEnumerator DoWaitAnimation()
	{		
		yield return new WaitForSeconds(Animator.GetInClipLength());
		DisableIcon();
	}
}
