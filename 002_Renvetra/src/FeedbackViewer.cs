/*
 * Shows a feedback icon and text for the length of the box's in-animation, then hides the
 * container. Re-activating cancels the pending hide and toggles the container off before showing
 * it again.
 */
using System.Collections;
using UnityEngine;

public class FeedbackViewer : MonoBehaviour 
{
	public GameObject Container;
	public BoxAnimator Animator;
	public UITexture Icon;
	public UILabel Description;

	private Coroutine _disableCoroutine;

	public void SetFeedback(Texture2D icon, string text)
	{
		Icon.mainTexture = icon;
		Description.text = text;
	}

	public void ActivateFeedback()
	{
		if (_disableCoroutine != null)
		{
			StopCoroutine(_disableCoroutine);
			DisableFeedback();
		}
		
		Container.SetActive(true);
		_disableCoroutine = StartCoroutine(WaitToDisable());		
	}

	/// <summary>
	/// The wait time comes from the animator's in-clip length, so the hide lines up with the end of
	/// that clip.
	/// </summary>
	private IEnumerator WaitToDisable()
	{
		yield return new WaitForSeconds(Animator.GetInClipLength());
		DisableFeedback();
	}
	
	public void DisableFeedback()
	{
		_disableCoroutine = null;
		Container.SetActive(false);
	}
}
