/*
 * Connects the login and sign-up views to the login panel. Closing the panel resets both forms and
 * returns to the login page, and the views' submit events are routed to this listener.
 * FinishedLogin and FinishedRegister handle a result: on success they update the side bar and
 * close the top UI; on failure they re-enable the buttons and show the error code. In both cases
 * they then hide the curtain and re-enable back.
 */
using UnityEngine;

public class LoginUIListener : MonoBehaviour
{
	public SettingsViewer BackListener;
	public GameObject LoginPage;
	public GameObject SignUpPage;
	
	public GameObject Curtain;
	
	// Use this for initialization
	void Start ()
	{
		// Subscribes in Start, so LoginViewer and SignUpViewer must already have set Instance in
		// their Awake.
		BackListener.OnClose += ResetPage;
		LoginViewer.Instance.OnClickedLogin += LoginOnyx;
		SignUpViewer.Instance.OnClickedSignUp += RegisterOnyx;
	}

	private void ResetPage()
	{
		LoginViewer.Instance.ResetDefault();
		SignUpViewer.Instance.ResetDefault();
		ShowLogin();
	}

	public void ShowLogin()
	{
		LoginPage.SetActive(true);
		SignUpPage.SetActive(false);
	}
	
	public void ShowSignUp()
	{
		SignUpPage.SetActive(true);
		LoginPage.SetActive(false);
	}

	private void LoginOnyx(string mail, string pass)
	{
	}
	
	private void RegisterOnyx(string mail, string pass)
	{
	}
	
	private void FinishedLogin(bool isSuccess, int errorCode)
	{
		Debug.Log("FINISH LOGIN: " + isSuccess + " : " + errorCode);

		if (isSuccess)
		{
			SideBarViewer.Instance.SetLoginButton(false);
			HomeUIViewer.Instance.CloseLastUI();
		}
		else
		{
			LoginViewer.Instance.SetButton(true);
			LoginViewer.Instance.SetError("Login failed: " + errorCode);
		}
		
		// Reached on both outcomes, so the curtain is hidden and the back key restored after any
		// result.
		Curtain.SetActive(false);
		HomeUIViewer.Instance.IsBackEnabled = true;
	}

	private void FinishedRegister(bool isSuccess, int errorCode)
	{
		if (isSuccess)
		{
			SideBarViewer.Instance.SetLoginButton(false);
			HomeUIViewer.Instance.CloseLastUI();
		}
		else
		{
			SignUpViewer.Instance.SetButton(true);
			SignUpViewer.Instance.SetError("Sign up failed: " + errorCode);
		}
		
		Curtain.SetActive(false);
		HomeUIViewer.Instance.IsBackEnabled = true;
	}
}
