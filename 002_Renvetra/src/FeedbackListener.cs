/*
 * Shows a feedback icon for a feedback command and then lets the script continue, either straight
 * away or after the icon's animation ends. A non-empty IconId loads a new icon image first;
 * otherwise the icon already set is shown again. When WaitUntilFinished is set, a coroutine polls
 * IsInactive each frame and advances only once the icon has gone inactive. In skip mode Skip
 * advances without showing anything.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FeedbackListener: MonoBehaviour {

	private static FeedbackListener _instance;

	public static FeedbackListener Instance { get { return _instance; } }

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
		VisnovController.Instance.OnFeedbackExecuted += UpdateVisual;
	}

	public void UnsetDelegate() {
		VisnovController.Instance.OnFeedbackExecuted -= UpdateVisual;
	}

	public void SetSkipEvent() {
		VisnovController.Instance.OnFeedbackExecuted += Skip;
	}

	public void UnsetSkipEvent() {
		VisnovController.Instance.OnFeedbackExecuted -= Skip;
	}

	private void UpdateVisual(ShowFeedback data) {
		// Null or empty IconId keeps the previous icon rather than clearing it.
		if ( !string.IsNullOrEmpty(data.IconId) ) {
			var icon = AssetsManager.LoadImage( data.IconId, AssetsManager.ImageType.Icon, data.IconName );
			ChoiceDescViewer.Instance.IconFeedback.SetIcon( icon );
		}
		ChoiceDescViewer.Instance.IconFeedback.ActivateIcon();
		// Without the wait flag the next command runs while the icon is still animating.
		if ( data.WaitUntilFinished ) {
			CoroutinePlayer.Instance.PlayCoroutine( DoWaitAnimation() );
		} else {
			VisnovController.Instance.PlayNextCommand();
		}
	}

	/// <summary>
	/// Polled every frame by WaitUntil; the script stalls here for as long as the icon stays
	/// active.
	/// </summary>
	private IEnumerator DoWaitAnimation() {
		yield return new WaitUntil(() => ChoiceDescViewer.Instance.IconFeedback.IsInactive);
		VisnovController.Instance.PlayNextCommand();
	}

	private void Skip(ShowFeedback data) {
		VisnovController.Instance.PlayNextCommand();
	}
}
