/*
 * Closes the chat panel when the script reaches an end-chat command, waiting for a screen tap
 * unless fast forward or skip is active. Closing disables the panel, waits for it to become
 * inactive, destroys the chat viewer and unloads unused assets before the controller moves on.
 * _isExecuting marks the window between the command arriving and the close starting, and ForceEnd
 * is the one path that starts a tap, fast-forward or skip close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class EndChatListener: MonoBehaviour {
	private static EndChatListener _instance;
	/// <summary>
	/// Last fast-forward state from the controller, kept so an end-chat command arriving later ends
	/// at once.
	/// </summary>
	private bool _fastForward;
	private bool _isExecuting;

	public static EndChatListener Instance { get { return _instance; } }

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
		VisnovController.Instance.OnEndChatExecuted += UpdateVisual;
		VisnovController.Instance.OnFastForwarded += SetFastForward;
	}

	public void UnsetDelegate() {
		VisnovController.Instance.OnEndChatExecuted -= UpdateVisual;
		VisnovController.Instance.OnFastForwarded -= SetFastForward;
	}

	public void SetSkipEvent() {
		VisnovController.Instance.OnSkip += SetSkip;
		VisnovController.Instance.OnEndChatExecuted += Skip;
	}

	public void UnsetSkipEvent() {
		VisnovController.Instance.OnSkip -= SetSkip;
		VisnovController.Instance.OnEndChatExecuted -= Skip;
	}

	/// <summary>
	/// With no chat viewer there is nothing to close, so the script advances immediately.
	/// </summary>
	private void UpdateVisual() {
		if ( ChatMessageViewer.Instance == null ) {
			VisnovController.Instance.PlayNextCommand();
			return;
		}
		TouchListener.Instance.OnScreenTap += ForceEnd;
		_isExecuting = true;
		if ( _fastForward ) {
			ForceEnd();
		}
	}

	/// <summary>
	/// Waits until ChatMessageViewer.Instance reads null so the next command never sees the
	/// destroyed viewer.
	/// </summary>
	private IEnumerator DoWaitDisable() {
		yield return new WaitUntil(() => !ChatMessageViewer.Instance.ChatPanel.activeSelf);
		Destroy(ChatMessageViewer.Instance.gameObject);
		if ( MemoryManager.Instance != null ) {
			MemoryManager.Instance.UnloadUnusedAssets();
		}
		yield return new WaitUntil(() => ChatMessageViewer.Instance == null);
		VisnovController.Instance.PlayNextCommand();
	}

	private void ForceEnd() {
		ChatMessageViewer.Instance.DisablePanel();
		// Unsubscribing here stops a second tap from starting another close, and clearing
		// _isExecuting stops fast forward or skip from starting one.
		_isExecuting = false;
		TouchListener.Instance.OnScreenTap -= ForceEnd;
		CoroutinePlayer.Instance.PlayCoroutine(DoWaitDisable());
	}

	/// <summary>
	/// Turning fast forward on mid-wait closes the chat at once; turning it off only affects later
	/// commands.
	/// </summary>
	private void SetFastForward(bool fastForward) {
		_fastForward = fastForward;
		if ( fastForward && _isExecuting ) {
			ForceEnd();
		}
	}

	private void SetSkip(bool isSkip) {
		if ( isSkip && _isExecuting ) {
			ForceEnd();
		}
	}

	/// <summary>
	/// Skip mode closes an open panel without waiting for a tap; if the panel is already inactive
	/// nothing more happens here.
	/// </summary>
	private void Skip() {
		if ( ChatMessageViewer.Instance == null ) {
			VisnovController.Instance.PlayNextCommand();
			return;
		}
		if ( ChatMessageViewer.Instance.ChatPanel.activeSelf ) {
			ChatMessageViewer.Instance.DisablePanel();
			CoroutinePlayer.Instance.PlayCoroutine(DoWaitDisable());
		}
	}
}
