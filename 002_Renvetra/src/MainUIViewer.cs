/*
 * Scene singleton that switches between the loading, sign-in and sign-up containers. Each Show
 * method activates its own container and deactivates the other two, so exactly one is visible
 * after any call.
 */
using UnityEngine;

public class MainUIViewer : MonoBehaviour
{
	private static MainUIViewer _instance;

	public GameObject SignInContainer;
	public GameObject SignUpContainer;
	public GameObject LoadingContainer;
	
	public static MainUIViewer Instance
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

	public void ShowLoading()
	{
		LoadingContainer.SetActive(true);
		SignInContainer.SetActive(false);
		SignUpContainer.SetActive(false);
	}
	
	public void ShowSignIn()
	{
		LoadingContainer.SetActive(false);
		SignInContainer.SetActive(true);
		SignUpContainer.SetActive(false);
	}
	
	public void ShowSignUp()
	{
		LoadingContainer.SetActive(false);
		SignInContainer.SetActive(false);
		SignUpContainer.SetActive(true);
	}
}
