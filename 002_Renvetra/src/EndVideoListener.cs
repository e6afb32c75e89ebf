/*
 * Tears down the video call when the script reaches an end-video command. The video-call and
 * front-call views are hidden first, then a coroutine waits for the phone container to go
 * inactive, destroys the front-call viewer, unloads unused assets and waits until its Instance
 * reads null before asking the controller for the next command. If no front-call viewer exists the
 * script advances at once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class EndVideoListener: MonoBehaviour {
	private static EndVideoListener _instance;

	public static EndVideoListener Instance { get { return _instance; } }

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
		VisnovController.Instance.OnEndVideoExecuted += UpdateVisual;
	}

	public void UnsetDelegate() {
		VisnovController.Instance.OnEndVideoExecuted -= UpdateVisual;
	}

	private void UpdateVisual(EndVideoCall data) {
		if ( VideoCallViewer.Instance != null ) {
			VideoCallViewer.Instance.HideAllBox();
			VideoCallViewer.Instance.DisableVideoCall();
		}
		if ( FrontCallViewer.Instance != null ) {
			FrontCallViewer.Instance.DisableFrontCall();
			FrontCallViewer.Instance.DisablePhone();
		}
		// Runs on CoroutinePlayer, which keeps the wait going independently of this component.
		CoroutinePlayer.Instance.PlayCoroutine(WaitAnimation());
	}

	/// <summary>
	/// Checked again here because the front-call viewer may be absent even when the video-call
	/// viewer exists.
	/// </summary>
	private IEnumerator WaitAnimation() {
		if ( FrontCallViewer.Instance == null ) {
			VisnovController.Instance.PlayNextCommand();
		} else {
			yield return new WaitUntil(() => !FrontCallViewer.Instance.PhoneContainer.activeSelf);
			Destroy(FrontCallViewer.Instance.gameObject);
			if ( MemoryManager.Instance != null ) {
				MemoryManager.Instance.UnloadUnusedAssets();
			}
			yield return new WaitUntil(() => FrontCallViewer.Instance == null);
			VisnovController.Instance.PlayNextCommand();
		}
	}
}
