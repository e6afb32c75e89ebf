using UnityEngine;

/// <summary>
/// Relogin Option Viewer displays dropdown option for user to login as new account
/// Mainly to handle first time user
/// </summary>
public class ReloginOptViewer : MonoBehaviour
{
    /// <summary>
    /// tweening to display the popup
    /// </summary>
	public UIPlayTween OpenTween;

    /// <summary>
    /// Callback when user click "Login"
    /// </summary>
	public UnityEngine.Events.UnityAction OnLoginClicked = delegate
	{

	};

    /// <summary>
    /// Action to display the popup
    /// </summary>
	public void OpenOpt()
	{
		// Plays the open tween forward to reveal the options.
		OpenTween.Play(true);
	}

    /// <summary>
    /// Action when user click "Login"
    /// </summary>
	public void ClickLogin()
	{
		OnLoginClicked.Invoke();
	}
}
