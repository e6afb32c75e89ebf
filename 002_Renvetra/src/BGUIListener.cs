/*
 * Drives the scene background from the visual novel's command events: swapping the main
 * background, setting the phone video-call background, and sliding the background left or right.
 * SetUpDelegate hooks the normal handlers and SetSkipEvent hooks handlers that only advance the
 * script. Each normal handler ends in PlayNextCommand, either at once or after a fade, a window
 * load or a slide finishes. _isSlide and _fastForwarded are shared by the slide, tap, fast-forward
 * and skip paths so that a running slide can be cut short.
 */
using UnityEngine;
using System.Collections;

public class BGUIListener : MonoBehaviour 
{
	/// <summary>
	/// Set by the first component to wake; any later duplicate removes itself in Awake.
	/// </summary>
	private static BGUIListener _instance;

	// Getis
	public static BGUIListener Instance
	{
		get
		{
			return _instance;
		}
	}

	// Phone BG Context
	private SetPhoneBG _phoneData;

	// Move BG Context
	private bool _isSlide;
	private bool _fastForwarded;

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
		VisnovController.Instance.OnChangeBGExecuted += UpdateBG;
		VisnovController.Instance.OnSetPhoneBGExecuted += UpdatePhoneBG;
		VisnovController.Instance.OnMoveBGExecuted += MoveBackground;

		VisnovController.Instance.OnFastForwarded += SetFastForward;
	}

	public void UnsetDelegate(){
		VisnovController.Instance.OnChangeBGExecuted -= UpdateBG;
		VisnovController.Instance.OnSetPhoneBGExecuted -= UpdatePhoneBG;
		VisnovController.Instance.OnMoveBGExecuted -= MoveBackground;
	}	

	// Skip Function
	public void SetSkipEvent(){
		VisnovController.Instance.OnSkip += SetSkip;
		VisnovController.Instance.OnChangeBGExecuted += SkipChangeBG;
		VisnovController.Instance.OnSetPhoneBGExecuted += SkipSetPhoneBG;
		VisnovController.Instance.OnMoveBGExecuted += SkipMoveBG;
	}

	public void UnsetSkipEvent(){
		VisnovController.Instance.OnSkip -= SetSkip;
		VisnovController.Instance.OnChangeBGExecuted -= SkipChangeBG;
		VisnovController.Instance.OnSetPhoneBGExecuted -= SkipSetPhoneBG;
		VisnovController.Instance.OnMoveBGExecuted -= SkipMoveBG;
	}

	public void UpdateBG(ChangeBG changeBg){
		// With WaitUntilFinished the next command is held until BackgroundContainer calls
		// OnFinishChange; otherwise the texture is set and the script advances in the same call.
		if (changeBg.WaitUntilFinished){
			BackgroundContainer.Instance.OnFinishChange = new UnityEngine.Events.UnityAction(FinishChangeBG);
			BackgroundContainer.Instance.SetBGTexture(AssetsManager.LoadBG(changeBg.BackgroundId, changeBg.BackgroundName), changeBg.IsCrossFade, changeBg.FadeDelay);
		}
		else{
			BackgroundContainer.Instance.SetBGTexture(AssetsManager.LoadBG(changeBg.BackgroundId, changeBg.BackgroundName), changeBg.IsCrossFade, changeBg.FadeDelay);
			FinishChangeBG();		
		}
	}

	private void FinishChangeBG(){
		// Reset to a no-op so that a later finish from the container does not call PlayNextCommand
		// a second time.
		BackgroundContainer.Instance.OnFinishChange = () => {};

		VisnovController.Instance.PlayNextCommand();
	}

	public void UpdatePhoneBG(SetPhoneBG phoneBg){
		// Kept in a field because SetBG may run later, from the WaitLoad coroutine.
		_phoneData = phoneBg;

		// When no video window is open, it is loaded first and SetBG waits until VideoCallViewer
		// has an instance.
		if (VideoCallViewer.Instance == null){
			VideoUIListener.Instance.LoadVideoWindow();
			CoroutinePlayer.Instance.PlayCoroutine(WaitLoad());
		}
		else{
			SetBG();
		}
	}

	private IEnumerator WaitLoad(){
		yield return new WaitUntil(() => VideoCallViewer.Instance != null);
		SetBG();
	}

	private void SetBG(){
		VideoCallViewer.Instance.SetBG(AssetsManager.LoadBG(_phoneData.BackgroundId, _phoneData.BackgroundName));
		VisnovController.Instance.PlayNextCommand();
	}

	// MoveBG
	private void MoveBackground(MoveBG data){
		// A null or empty target is a no-op move that only advances the script.
		if (string.IsNullOrEmpty(data.To)){
			VisnovController.Instance.PlayNextCommand();
			return;
		}

		TouchListener.Instance.OnScreenTap += ForceMoveEnd;

		// A zero or negative duration, or fast forward, snaps instead of sliding. The target is
		// compared lower-cased, so "Left" and "LEFT" both match, and any other text only advances
		// the script.
		if (data.Duration <= 0 || _fastForwarded){
			if (data.To.ToLower() == "left"){
				BackgroundPosition.Instance.MoveToLeft();
			}
			else if (data.To.ToLower() == "right"){
				BackgroundPosition.Instance.MoveToRight();
			}

			VisnovController.Instance.PlayNextCommand();	
		}
		else{
			if (data.To.ToLower() == "left"){
				_isSlide = true;
				// OnFinishSlide advances the script when the slide ends, so nothing advances here.
				BackgroundPosition.Instance.OnSlided += OnFinishSlide;
				BackgroundPosition.Instance.SlideToLeft(data.Duration);
			}
			else if (data.To.ToLower() == "right"){
				_isSlide = true;
				BackgroundPosition.Instance.OnSlided += OnFinishSlide;
				BackgroundPosition.Instance.SlideToRight(data.Duration);
			}
			else{
				VisnovController.Instance.PlayNextCommand();
			}
		
		}
	}

	private void OnFinishSlide(){
		_isSlide = false;
		BackgroundPosition.Instance.OnSlided -= OnFinishSlide;
		TouchListener.Instance.OnScreenTap -= ForceMoveEnd;

		VisnovController.Instance.PlayNextCommand();		
	}

	public void ForceMoveEnd(){
		if (_isSlide){
			BackgroundPosition.Instance.ForceFinishSlide();
		}
	}	

	// Fast Forward
	private void SetFastForward(bool fastForward){
		_fastForwarded = fastForward;
		// Turning fast forward on in the middle of a slide ends that slide at once.
		if (_fastForwarded && _isSlide){
			ForceMoveEnd();
		}
	}

	// Skip
	private void SetSkip(bool isSkip){
		if (isSkip)
		{
			if (_isSlide){
				ForceMoveEnd();
			}

			// Skipping resets the view: any slide is ended, the background snaps left, and the
			// "Black" texture is shown, or an empty 0x0 texture when that asset cannot be loaded.
			BackgroundPosition.Instance.MoveToLeft();
			BackgroundContainer.Instance.SetBGTexture(AssetsManager.LoadBG("Black", "Black") == null? new Texture2D(0,0) : AssetsManager.LoadBG("Black", "Black"), false, 0);
		}
	}

	/// <summary>
	/// The skip handlers load nothing and only advance the script.
	/// </summary>
	private void SkipChangeBG(ChangeBG command){
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipSetPhoneBG(SetPhoneBG command){
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipMoveBG(MoveBG command){
		VisnovController.Instance.PlayNextCommand();
	}
}
