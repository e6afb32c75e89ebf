/*
 * Runs the script's fade and camera-shake commands and advances with PlayNextCommand when each
 * effect ends. A running shake can be cut short through ForceCompleteShake by a screen tap, by
 * turning fast forward on, or by skip. If fast forward is already on, the shake is not played at
 * all. The skip handlers play no effect and only advance.
 */
using UnityEngine;

public class CameraUIListener : MonoBehaviour 
{
	private static CameraUIListener _instance;

	// Getis
	public static CameraUIListener Instance
	{
		get
		{
			return _instance;
		}
	}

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

	// Shake Camera
	private ShakeCamera _shakeData;
	private bool _isCameraShake;

	// Fast Forward
	private bool _fastForward;

	public void SetUpDelegate()
	{
		VisnovController.Instance.OnFadeExecuted += UpdateVisual;
		VisnovController.Instance.OnShakeCameraExecuted += ShakeCamera;

		VisnovController.Instance.OnFastForwarded += SetFastForward;
	}

	public void UnsetDelegate(){
		VisnovController.Instance.OnFadeExecuted -= UpdateVisual;
		VisnovController.Instance.OnShakeCameraExecuted -= ShakeCamera;

		VisnovController.Instance.OnFastForwarded -= SetFastForward;
	}

	// Skip Function
	public void SetSkipEvent(){
		VisnovController.Instance.OnSkip += SetSkip;
		VisnovController.Instance.OnFadeExecuted += SkipFade;
		VisnovController.Instance.OnShakeCameraExecuted += SkipShakeCamera;
	}

	public void UnsetSkipEvent(){
		VisnovController.Instance.OnSkip -= SetSkip;
		VisnovController.Instance.OnFadeExecuted -= SkipFade;
		VisnovController.Instance.OnShakeCameraExecuted -= SkipShakeCamera;
	}

	private void UpdateVisual(Fade data){
		Debug.Log("Fade to " + data.TargetAlpha);
		// The fade always runs for its full duration; the next command starts from this completion
		// callback.
		CameraEffect.Instance.Fade(data.FadeColor, data.TargetAlpha, data.Duration, delegate{
			Debug.Log("Finish Fade to " + data.TargetAlpha);
			VisnovController.Instance.PlayNextCommand();
		});
	}

	private void ShakeCamera(ShakeCamera data){
		if (_fastForward){
			VisnovController.Instance.PlayNextCommand();
			return;
		}

		// Stored so that ForceEndShake can read WaitUntilFinished.
		_shakeData = data;
		CameraMover.Instance.OnShakeCompleted += CompleteShake;
		CameraMover.Instance.ShakeCamera(data.Duration, data.Amount);

		TouchListener.Instance.OnScreenTap += ForceEndShake;
		_isCameraShake = true;
	}

	private void CompleteShake(){
		_isCameraShake = false;
		CameraMover.Instance.OnShakeCompleted -= CompleteShake;
		TouchListener.Instance.OnScreenTap -= ForceEndShake;
		VisnovController.Instance.PlayNextCommand();
	}

	private void ForceEndShake(){
		// A tap is ignored while a shake that must finish is still moving. For example, with
		// WaitUntilFinished true and IsMoving true this returns and the tap has no effect.
		if (_shakeData.WaitUntilFinished && CameraMover.Instance.IsMoving){
			return;
		}
		
		CameraMover.Instance.ForceCompleteShake();
	}	

	// Fast Forward
	private void SetFastForward(bool fastForward){
		_fastForward = fastForward;
		// Turning fast forward on in the middle of a shake forces that shake to complete.
		if (_fastForward && _isCameraShake){
			CameraMover.Instance.ForceCompleteShake();
		}
	}

	// Skip
	private void SetSkip(bool isSkip){
		if (isSkip)
		{
			if (_isCameraShake){
				CameraMover.Instance.ForceCompleteShake();
			}
		}
	}

	/// <summary>
	/// The skip handlers play no effect and only advance the script.
	/// </summary>
	private void SkipFade(Fade data){
		VisnovController.Instance.PlayNextCommand();
	}

	private void SkipShakeCamera(ShakeCamera data){
		VisnovController.Instance.PlayNextCommand();
	}
}
