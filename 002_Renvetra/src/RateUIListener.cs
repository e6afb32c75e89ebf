using UnityEngine;

/// <summary>
/// Sends the player to the store listing from the rate prompt; cancel does nothing.
/// </summary>
public class RateUIListener : MonoBehaviour {

	private static RateUIListener _instance;

	public static RateUIListener Instance { get { return _instance; } }

	public RateViewer Viewer;

	private void Start() {
		Viewer.OnRateClicked += RedirectStore;
		Viewer.OnCancelClicked += CancelRate;
	}

	private void RedirectStore() {
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	private void CancelRate() {

	}
}
