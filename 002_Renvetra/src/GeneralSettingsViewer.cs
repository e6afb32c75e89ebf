/*
 * Runs the settings panel. On Start it loads the notification setting, writes the version label
 * and picks the sign-in or sign-out controls from locally stored account data. Button handlers
 * forward clicks to assignable UnityAction fields, which default to empty lambdas so they can be
 * invoked without null checks. The notification toggle flips a local flag, sends an analytics
 * event and saves the new value through NotifManager.
 */
using UnityEngine;

public class GeneralSettingsViewer : MonoBehaviour
{
	public GameObject Container;

	public GameObject LoginNotif;
	
	public UnityEngine.Events.UnityAction OnSignInClicked = () => {};
	public UnityEngine.Events.UnityAction OnSignOutClicked = () => {};
	public UnityEngine.Events.UnityAction OnContactClicked = () => {};
	public UnityEngine.Events.UnityAction OnPolicyClicked = () => {};
	
	public UIPlayTween NotifTween;

	public UILabel VersionLabel;
	public UILabel Username;
	public UILabel UserId;

	public GameObject SignIn;
	public GameObject SignOut;
	public GameObject Loading;
	
	private bool _hasInit;
	
	private bool _isNotifOn = false;
	
	// Use this for initialization
	void Start ()
	{
		NotifManager.LoadData();
		_isNotifOn = NotifManager.IsNotifOn;
		SetVersion();
		SetUsername();
	}

	private void SetUsername()
	{
		string mail = LocalStorageRepository.GetString("u_mail", string.Empty);
		bool isBind = LocalStorageRepository.GetInt("fl_bind", 0) == 1;
		UserId.text = "ID: " + StaticData.PLAYER_ID;
		// A stored email or a bind flag of 1 counts as signed in; when only the flag is set,
		// Username gets an empty string.
		if(!string.IsNullOrEmpty(mail) || isBind)
		{
			Username.text = mail;
			LoginNotif.SetActive(false);
			SignIn.SetActive(false);
			SignOut.SetActive(true);
			return;
		}
		
		LoginNotif.SetActive(true);
		SignIn.SetActive(true);
		SignOut.SetActive(false);
	}
	
	private void SetVersion()
	{
		VersionLabel.text = string.Format("Version {0}", "1.0.2");
	}

	private void Update()
	{
		// Runs once, on the first frame the Container is active, so the toggle tween plays forward
		// when notifications are off only after the panel is actually shown.
		if (!_hasInit && Container.activeSelf)
		{
			if(!NotifManager.IsNotifOn)
				NotifTween.Play(true);
			
			_hasInit = true;
		}
	}

	public void ClickNotif()
	{
		// _isNotifOn is seeded from NotifManager in Start, so the toggle depends on Start having
		// run first.
		_isNotifOn = !_isNotifOn;

		if(_isNotifOn)
			MyAnalytics.SendIntData("Setting", "TurnOnNotif");
		else
			MyAnalytics.SendIntData("Setting", "TurnOffNotif");
			
		NotifManager.SetNotif(_isNotifOn);
	}

	public void ClickSignIn()
	{
		OnSignInClicked();
	}
	
	public void ClickSignOut()
	{
		OnSignOutClicked();
	}

	public void ClickContactUs()
	{
		OnContactClicked();
	}
	
	public void ClickPolicy()
	{
		OnPolicyClicked();
	}

	public void ClickSetting()
	{
		MyAnalytics.SendIntData("Setting", "TapSetting");
	}
}
