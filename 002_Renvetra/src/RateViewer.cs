using UnityEngine;

/// <summary>
/// Popup for asking user to support us by giving us a little rating on Store
/// </summary>
public class RateViewer : MonoBehaviour
{
	public GameObject Container;

    /// <summary>
    /// Callback when user click "RATE US"
    /// </summary>
	public UnityEngine.Events.UnityAction OnRateClicked = delegate
	{

	};

    /// <summary>
    /// Callback when user click "Not, Thanks."
    /// </summary>
	public UnityEngine.Events.UnityAction OnCancelClicked = delegate
	{

	};

    /// <summary>
    /// Action to activate this Popup
    /// </summary>
	public void Activate()
	{
		// Only shows the container; hiding it is left to whoever handles the callbacks.
		Container.SetActive(true);
	}

    /// <summary>
    /// Action when user click "Rate Us"
    /// </summary>
	public void ClickRate()
	{
		OnRateClicked.Invoke();
	}

    /// <summary>
    /// Action when user click "Not, Thanks."
    /// </summary>
	public void ClickCancel()
	{
		OnCancelClicked.Invoke();
	}
}
