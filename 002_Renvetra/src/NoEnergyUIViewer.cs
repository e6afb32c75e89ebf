/*
 * Singleton no-energy dialog. DisplayError, which can also be called from the inspector context
 * menu, activates the container and plays its open tween. The buy button just invokes OnClickBuy,
 * which defaults to an empty action.
 */
using UnityEngine;

public class NoEnergyUIViewer : MonoBehaviour 
{
	private static NoEnergyUIViewer _instance;
	
	public GameObject Container;

	public UIPlayTween OpenTween;

	public UnityEngine.Events.UnityAction OnClickBuy = () => {}; 
	
	public static NoEnergyUIViewer Instance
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
	
	[ContextMenu("Open NO Energy error")]
	public void DisplayError()
	{
		Container.SetActive(true);
		OpenTween.Play(true);
	}

	public void ClickBuy()
	{
		OnClickBuy();
	}
}
