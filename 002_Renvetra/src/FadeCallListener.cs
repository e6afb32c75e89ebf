/*
 * Plays a screen fade for a fade command and holds the script until the fade clip has had time to
 * finish. FadeType 0 fades in with the given colour; every other value fades out. The wait equals
 * the matching clip length from the fade animator, after which the controller plays the next
 * command. In skip mode Skip advances immediately without waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FadeCallListener: MonoBehaviour {

	private static FadeCallListener _instance;

	public static FadeCallListener Instance { get { return _instance; } }

	private void Awake() {
		if ( _instance == null ) 
		{
			_instance = this;
		} 
		else 
		{
			Destroy(this);
		}
	}

	private void OnDestroy() {
		if ( _instance == this ) 
		{
			_instance = null;
		}
	}

	public void SetUpDelegate() {
		VisnovController.Instance.OnFadeVideoExecuted += UpdateVisual;
	}

	public void UnsetDelegate() {
		VisnovController.Instance.OnFadeVideoExecuted -= UpdateVisual;
	}

	public void SetSkipEvent() {
		VisnovController.Instance.OnFadeVideoExecuted += Skip;
	}

	public void UnsetSkipEvent() {
		VisnovController.Instance.OnFadeVideoExecuted -= Skip;
	}

	private void UpdateVisual(FadeVideoCall fade) {
		if ( VideoCallViewer.Instance != null ) {
			if ( fade.FadeType == 0 ) {
				VideoCallViewer.Instance.FadeInScreen(fade.FadeColor);
				// Example: a 0.5 s in-clip advances the script after half a second of scaled game
				// time.
				StartCoroutine(WaitAnimation(VideoCallViewer.Instance.FadeAnimator.GetInClipLength()));
			} else {
				VideoCallViewer.Instance.FadeOutScreen();
				StartCoroutine(WaitAnimation(VideoCallViewer.Instance.FadeAnimator.GetOutClipLength()));
			}
		}
	}

	private IEnumerator WaitAnimation(float time) {
		yield return new WaitForSeconds(time);
		VisnovController.Instance.PlayNextCommand();
	}

	/// <summary>
	/// The fade payload is ignored; skip mode only needs the script to advance.
	/// </summary>
	private void Skip(FadeVideoCall data) {
		VisnovController.Instance.PlayNextCommand();
	}
}
