/*
 * Turns choice commands from VisnovController into on-screen choice buttons and turns the player's
 * pick into a jump to its target route. Each UpdateVisual variant builds one button, places it in
 * the plain, chat or video-call container, and immediately asks the controller for the next
 * command, so consecutive choice commands stack up in one list. ChooseOption either goes straight
 * to GoToRoute or, for priced choices, raises OnChoiceChosen and waits for the controller's
 * premium success or failure event. SetUpDelegate must run before any of this works, and each call
 * should be matched by one UnsetDelegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ChoiceUIListener: MonoBehaviour  {
	/// <summary>
	/// Listeners outside this class receive priced choices here; the empty default lets Invoke run
	/// with no subscriber.
	/// </summary>
	public UnityAction<Choice> OnChoiceChosen = (Choice data) => { };

	private static ChoiceUIListener _instance;
	/// <summary>
	/// Seconds left before the delayed second layout pass in Update; zero means none is pending.
	/// </summary>
	private float _rearrangeTimer;
	private string _targetRoute;
	private Choice _selected;
	/// <summary>
	/// True while a priced choice waits for OnPremiumSuccessed or OnPremiumFailed, so further
	/// clicks are ignored until one arrives.
	/// </summary>
	private bool _isProcessingChoice;

	public static ChoiceUIListener Instance { get { return _instance; } }

	/// <summary>
	/// Keeps the first instance as the singleton; a later duplicate removes only this component,
	/// not its GameObject.
	/// </summary>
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

	/// <summary>
	/// Each UpdateVisual variant sets the timer to 0.1, so one more rearrange of every live
	/// container runs about 0.1 s after the last choice was added; at 60 fps that is roughly six
	/// frames.
	/// </summary>
	void Update() {
		if ( _rearrangeTimer > 0f ) {
			_rearrangeTimer -= Time.deltaTime;
			if ( _rearrangeTimer <= 0f ) {
				_rearrangeTimer = 0f;
				if ( VideoChoiceViewer.Instance != null ) {
					VideoChoiceViewer.Instance.Rearrange();
				}
				if ( ChatMessageViewer.Instance != null ) {
					ChatMessageViewer.Instance.Rearrange();
				}
				ChoiceViewer.Instance.RearrangeTable();
			}
		}
	}

	/// <summary>
	/// Subscribing twice makes every handler run twice per event, so calls must be paired with
	/// UnsetDelegate.
	/// </summary>
	public void SetUpDelegate() {
		VisnovController.Instance.OnChoiceExecuted += UpdateVisual;
		VisnovController.Instance.OnChatChoiceExecuted += UpdateChatVisual;
		VisnovController.Instance.OnVideoChoiceExecuted += UpdateVideoVisual;
		VisnovController.Instance.OnPremiumSuccessed += GoToRoute;
		VisnovController.Instance.OnPremiumFailed += FailedPremium;
		VisnovController.Instance.OnFastForwarded += SetFastForward;
	}

	public void UnsetDelegate() {
		VisnovController.Instance.OnChoiceExecuted -= UpdateVisual;
		VisnovController.Instance.OnChatChoiceExecuted -= UpdateChatVisual;
		VisnovController.Instance.OnVideoChoiceExecuted -= UpdateVideoVisual;
		VisnovController.Instance.OnPremiumSuccessed -= GoToRoute;
		VisnovController.Instance.OnPremiumFailed -= FailedPremium;
		VisnovController.Instance.OnFastForwarded -= SetFastForward;
	}

	/// <summary>
	/// Without a video-call viewer the choice is dropped and the script moves on.
	/// </summary>
	private void UpdateVideoVisual(Choice choice) {
		if ( VideoChoiceViewer.Instance == null ) {
			Debug.Log( "Video call not initialized" );
			VisnovController.Instance.PlayNextCommand();
			return;
		}
		if ( choice.Timer > 0f ) {
			ChoiceViewer.Instance.SetUpTimer( choice.Timer );
		}
		// A priced choice that the save data already reports is marked -2, which skips the gem
		// refresh below but still routes it through OnChoiceChosen in ChooseOption.
		if ( choice.PremiumPrice > 0 ) {
			var status = VisnovSaveManager.HasChoice( choice.ChoiceId );
			if ( status ) {
				choice.PremiumPrice = -2;
			}
		}
		var _choiceItem = ChoiceViewer.Instance.GetChoice();
		_choiceItem.Data = choice;
		ChoiceViewer.Instance.SetParent( VideoChoiceViewer.Instance.ChoiceParent, _choiceItem );
		ChoiceViewer.Instance.RearrangeTable();
		_choiceItem.SetChoice( choice.OptionText, choice.PremiumPrice );
		if ( choice.PremiumPrice > 0 ) {
			ChoiceViewer.Instance.GemVIewer.SetGem();
		}
		VideoChoiceViewer.Instance.Rearrange();
		_rearrangeTimer = 0.1f;
		// Advancing here, not on selection, lets the next choice command add its button to the
		// same list.
		VisnovController.Instance.PlayNextCommand();
	}

	/// <summary>
	/// Same flow as UpdateVideoVisual, parented under the chat container, with no countdown timer
	/// set.
	/// </summary>
	private void UpdateChatVisual(Choice choice) {
		if ( ChatMessageViewer.Instance == null ) {
			Debug.Log( "Chat not initialized" );
			VisnovController.Instance.PlayNextCommand();
			return;
		}
		if ( choice.PremiumPrice > 0 ) {
			var status = VisnovSaveManager.HasChoice( choice.ChoiceId );
			if ( status ) {
				choice.PremiumPrice = -2;
			}
		}
		var _choiceItem = ChoiceViewer.Instance.GetChoice();
		_choiceItem.Data = choice;
		ChoiceViewer.Instance.SetParent( ChatMessageViewer.Instance.ChoiceParent, _choiceItem );
		ChoiceViewer.Instance.RearrangeTable();
		_choiceItem.SetChoice( choice.OptionText, choice.PremiumPrice );
		if ( choice.PremiumPrice > 0 ) {
			ChoiceViewer.Instance.GemVIewer.SetGem();
		}
		ChatMessageViewer.Instance.Rearrange();
		_rearrangeTimer = 0.1f;
		VisnovController.Instance.PlayNextCommand();
	}

	/// <summary>
	/// Plain choices return to the choice viewer's own parent instead of a chat or video container.
	/// </summary>
	private void UpdateVisual(Choice choice) {
		if ( choice.Timer > 0f ) {
			ChoiceViewer.Instance.SetUpTimer( choice.Timer );
		}

		if ( choice.PremiumPrice > 0 ) {
			var status = VisnovSaveManager.HasChoice( choice.ChoiceId );
			if ( status ) {
				choice.PremiumPrice = -2;
			}
		}
		var _choiceItem = ChoiceViewer.Instance.GetChoice();
		_choiceItem.Data = choice;
		ChoiceViewer.Instance.SetOriginalParent( _choiceItem );
		_choiceItem.SetChoice( choice.OptionText, choice.PremiumPrice );
		if ( choice.PremiumPrice > 0 ) {
			ChoiceViewer.Instance.GemVIewer.SetGem();
		}
		ChoiceViewer.Instance.RearrangeTable();
		_rearrangeTimer = 0.1f;
		VisnovController.Instance.PlayNextCommand();
	}

	/// <summary>
	/// Example: price 50 or -2 sets the busy flag and raises OnChoiceChosen; price 0 jumps to the
	/// route at once.
	/// </summary>
	public void ChooseOption(Choice data) {
		if ( _isProcessingChoice ) {
			return;
		}
		_selected = data;
		if ( data.PremiumPrice > 0 || data.PremiumPrice == -2 ) {
			_isProcessingChoice = true;
			OnChoiceChosen.Invoke( data );
		} else {
			GoToRoute( data );
		}
	}

	/// <summary>
	/// Also the OnPremiumSuccessed handler, so it clears the busy flag and stored selection. The
	/// route is played only from FinishHideChoice, after ClearAll reports the panel hidden.
	/// </summary>
	public void GoToRoute(Choice data) {
		ErrorViewer.Instance.DisableBackButton();
		ErrorViewer.Instance.DeactivateMenu();
		_selected = null;
		_isProcessingChoice = false;
		_targetRoute = data.TargetRoute;
		if ( !ChoiceViewer.Instance.IsChoiceHidden ) {
			ChoiceViewer.Instance.OnChoiceHidden = FinishHideChoice;
			ChoiceViewer.Instance.ClearAll();
		}		
	}

	/// <summary>
	/// Containers are rearranged once the buttons are gone, before the stored route starts playing.
	/// </summary>
	private void FinishHideChoice() {
		if ( ChatMessageViewer.Instance != null ) {
			ChatMessageViewer.Instance.Rearrange();
		}
		if ( VideoChoiceViewer.Instance != null ) {
			VideoChoiceViewer.Instance.Rearrange();
		}
		VisnovController.Instance.PlayBlock( _targetRoute );
	}

	private IEnumerator WaitHideChoice(Choice data)
	{
		yield return new WaitUntil(() => ChoiceViewer.Instance.IsChoiceHidden);
		if ( ChatMessageViewer.Instance != null ) {
			ChatMessageViewer.Instance.Rearrange();
		}
		if ( VideoChoiceViewer.Instance != null ) {
			VideoChoiceViewer.Instance.Rearrange();
		}
		VisnovController.Instance.PlayBlock( data.TargetRoute );
	}

	/// <summary>
	/// Codes 7007 and 7006 go to ChoiceErrorViewer, whose purchase callback refreshes the gem
	/// display; any other code opens the retry menu, and Retry re-sends the stored selection.
	/// </summary>
	private void FailedPremium(string msg, int errCode) {
		_isProcessingChoice = false;
		if (errCode == 7007 || errCode == 7006)
		{
			ChoiceErrorViewer.Instance.OnIAPBought = UpdateGem;
			ChoiceErrorViewer.Instance.ShowMessage(msg);
		}
		else
		{
			ErrorViewer.Instance.OnRetryClicked = RetryChoice;
			ErrorViewer.Instance.EnableBackButton();
			ErrorViewer.Instance.SetError(msg, errCode);
			ErrorViewer.Instance.ActivateMenu();
		}
		// Buttons are re-enabled in both cases so the player can pick again.
		ChoiceViewer.Instance.EnableAllButton();
	}

	private void RetryChoice() {
		ChooseOption(_selected);
	}

	private void SetFastForward(bool fastForward) {
		ChoiceViewer.Instance.SetFastForward(fastForward);
	}

	private void UpdateGem() {
		ChoiceViewer.Instance.GemVIewer.SetGem();
	}
}
