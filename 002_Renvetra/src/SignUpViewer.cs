using UnityEngine;

/// <summary>
/// SignUpViewer handles form collect data for Sign up account
/// </summary>
public class SignUpViewer : MonoBehaviour
{
    private static SignUpViewer _instance;
    public static SignUpViewer Instance { get { return _instance; } }

    public UIInput EmailInput;
    public UIInput PassInput;
    public UIInput RePassInput;

    public UIButton SignUpButton;
    public UIButton LoginButton;

    public UILabel ErrorLabel;

    /// <summary>
    /// RegisterUIlistener will use this for callback when user clicking signup button
    /// </summary>
    public UnityEngine.Events.UnityAction<string, string> OnClickedSignUp = delegate (string a, string b)
    {
        
    };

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
            _instance = null;
	}

    public void ClickSignUp()
    {
        // An empty email or password does nothing and shows no error.
        if (!string.IsNullOrEmpty(EmailInput.value) && !string.IsNullOrEmpty(PassInput.value))
        {
            if (PassInput.value == RePassInput.value)
            {
                OnClickedSignUp.Invoke(EmailInput.value, PassInput.value);
            }
            else
            {
                SetError("Password salah");
            }
        }
    }

    /// <summary>
    /// Set Button active state
    /// </summary>
    /// <param name="isActive"></param>
    public void SetButton(bool isActive)
    {
        // Disabling the UIButton components blocks both actions while a request is in flight.
        SignUpButton.enabled = isActive;
        LoginButton.enabled = isActive;
    }

    /// <summary>
    /// Display error message
    /// </summary>
    /// <param name="msg"></param>
    public void SetError(string msg)
    {
        ErrorLabel.text = msg;
    }

    /// <summary>
    /// Reset all the input field and error label back to default
    /// </summary>
    public void ResetDefault()
    {
        // Restores the placeholder values shown by default, not empty fields.
        EmailInput.value = "Email";
        PassInput.value  = "1234";
        RePassInput.value = "1234";

        ErrorLabel.text = string.Empty;
    }
}
