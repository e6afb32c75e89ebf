/*
 * Singleton login form that raises OnClickedLogin with the entered email and password once both
 * fields are non-empty. SetError clears the password and shows a message. SetButton toggles both
 * buttons, and ResetDefault restores the inputs to fixed default text.
 */
using UnityEngine;

public class LoginViewer : MonoBehaviour
{
	private static LoginViewer _instance;
	
	public UIInput EmailInput;
	public UIInput PassInput;
	public UIButton LoginButton;
	public UIButton SignUpButton;

	public UILabel ErrorLabel;

	public UnityEngine.Events.UnityAction<string, string> OnClickedLogin = (a, b) => {};

	public static LoginViewer Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	public void ClickLogin()
	{
		// If either field is empty, the click does nothing and no error is shown.
		if(!string.IsNullOrEmpty(EmailInput.value) && !string.IsNullOrEmpty(PassInput.value))
			OnClickedLogin(EmailInput.value, PassInput.value);
	}

	public void SetError(string msg)
	{
		PassInput.value = string.Empty;
		ErrorLabel.text = msg;
	}

	public void SetButton(bool isActive)
	{
		// Sets the UIButton components' enabled flag and leaves their GameObjects active.
		LoginButton.enabled = isActive;
		SignUpButton.enabled = isActive;
	}

	public void ResetDefault()
	{
		EmailInput.value = "Email";
		PassInput.value = "1234";
		ErrorLabel.text = string.Empty;
	}

	[ContextMenu("Logout")]
	public void Logout()
	{
	}
}
