/*
 * Shows a chat message window for the StartChat command, first loading the chat prefab when no
 * ChatMessageViewer exists. SetChat either opens the message straight away or shows a notification
 * and waits. The notification click, a screen tap, fast forward or skip then call OpenMessage,
 * which unhooks those triggers, shows the panel and advances the script after the phone's intro
 * animation. _isExecuting marks the wait for the notification, and _isSkip makes later chats open
 * without one.
 */
using UnityEngine;
using System.Collections;

public class ChatUIListener : MonoBehaviour
{
	private static ChatUIListener _instance;

	// Getis
	public static ChatUIListener Instance
	{
		get
		{
			return _instance;
		}
	}

	public GameObject NGUIParent;

	private StartChat _startData;
	private bool _fastForward;

	private bool _isExecuting;
	private bool _isSkip;

	// Lifecycle
	void Awake()
	{
		if (_instance == null){
			_instance = this;
		}
		else {
			Destroy(this);
		}			
	}
	
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void SetUpDelegate()
	{
		VisnovController.Instance.OnStartChatExecuted += UpdateVisual;
		VisnovController.Instance.OnFastForwarded += SetFastForward;
	}

	public void UnsetDelegate(){
		VisnovController.Instance.OnStartChatExecuted -= UpdateVisual;
		VisnovController.Instance.OnFastForwarded -= SetFastForward;
	}

	// Skip Function
	public void SetSkipEvent(){
		VisnovController.Instance.OnSkip += SetSkip;
		VisnovController.Instance.OnStartChatExecuted += Skip;
	}

	public void UnsetSkipEvent(){
		VisnovController.Instance.OnSkip -= SetSkip;
		VisnovController.Instance.OnStartChatExecuted -= Skip;
	}

	private void UpdateVisual(StartChat start){
		_startData = start;

		if (ChatMessageViewer.Instance == null){
			LoadChatWindow();
			// The prefab is added during this call, but the coroutine waits for the viewer
			// instance to exist before SetChat runs.
			CoroutinePlayer.Instance.PlayCoroutine(WaitLoad());
		}
		else{
			SetChat();
		}	
	}

	private IEnumerator WaitLoad(){
		yield return new WaitUntil(() => ChatMessageViewer.Instance != null);
		SetChat();
	}

	private void SetChat(){
		TouchListener.Instance.OnScreenTap += ForceEnd;
		//Chat Message
		CameraMover.Instance.MoveCenter();
		ChatMessageViewer.Instance.SetUpChat(_startData.PopUpText, _startData.ChatTitle);
		ChatMessageViewer.Instance.OnNotifClicked += OpenMessage;

		_isExecuting = true;
		// The notification is bypassed when there is no notif panel, when fast forward or skip is
		// on, or when the command does not show it.
		if (ChatMessageViewer.Instance.NotifPanel == null || _fastForward || !_startData.ShowNotif || _isSkip)
		{
			OpenMessage();
		}
		else{
			ChatMessageViewer.Instance.ActivateNotif();
		}
	}

	private void OpenMessage(){
		// Unhooks both triggers first, so a later notif click, tap, fast forward or skip does not
		// open the message a second time.
		_isExecuting = false;
		ChatMessageViewer.Instance.OnNotifClicked -= OpenMessage;
		ChatMessageViewer.Instance.DisableNotif();
		ChatMessageViewer.Instance.ActivatePanel();
		TouchListener.Instance.OnScreenTap -= ForceEnd;
		CoroutinePlayer.Instance.PlayCoroutine(DoWaitOpen());
	}

	private IEnumerator DoWaitOpen(){
		// Waits for the length of the phone animator's in-clip so the next command starts only
		// after the panel has opened.
		yield return new WaitForSeconds(ChatMessageViewer.Instance.PhoneAnimator.GetInClipLength());
		VisnovController.Instance.PlayNextCommand();		
	}	

	public void ForceEnd(){
		// A tap before the chat window exists is ignored.
		if (ChatMessageViewer.Instance == null){
			return;
		}		
		
        OpenMessage();
	}

	public void LoadChatWindow()
	{
		// Instantiates the Resources prefab "Visnov/Chat" as a child of NGUIParent.
		NGUITools.AddChild(NGUIParent, Resources.Load("Visnov/Chat", typeof(GameObject)) as GameObject);
	}

	private void SetFastForward(bool fastForward){
		_fastForward = fastForward;
		if (fastForward && _isExecuting){
			OpenMessage();
		}
	}

	// Skip
	private void SetSkip(bool isSkip){
		// Remembered so that a chat started during skip opens without a notification.
		_isSkip = isSkip;
		if (isSkip && _isExecuting){
			OpenMessage();
		}
	}	

	/// <summary>
	/// Unlike the other skip handlers, this one still shows the chat; _isSkip makes it open
	/// straight away.
	/// </summary>
	private void Skip(StartChat command){
		_startData = command;

		if (ChatMessageViewer.Instance == null){
			LoadChatWindow();
			CoroutinePlayer.Instance.PlayCoroutine(WaitLoad());
		}
		else{
			SetChat();
		}
	}
}
