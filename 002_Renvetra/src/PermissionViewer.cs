/*
 * Shows a permission panel; Next hides it before invoking OnNextClicked.
 */
using UnityEngine;

public class PermissionViewer : MonoBehaviour
{
	public GameObject Container;
	
	public UnityEngine.Events.UnityAction OnNextClicked = () => {};

	public void ShowPermission()
	{
		Container.SetActive(true);
	}

	public void ClickNext()
	{
		Container.SetActive(false);
		OnNextClicked();
	}
}
