/*
 * Shows the player's gem count on a label, as a scene singleton. Start asks the API for the gem
 * total, stores it through PlayerDataManager and displays it, or displays 0 if the request fails.
 * AddView and ReduceView change only the displayed number, never the stored data.
 */
using UnityEngine;

public class GemViewer : MonoBehaviour
{
	private static GemViewer _instance;

	public UILabel GemAmount;

	private bool _hasInit;

	private int _gemsView;

	public static GemViewer Instance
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
			// A second GemViewer destroys only this component, not its GameObject, so Instance
			// keeps pointing at the first one.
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
	
	// Use this for initialization
	void Start ()
	{
		APIConnector.Instance.API.GetGem(StaticData.PLAYER_ID, obj => { PlayerDataManager.UpdateGem(obj); SetGem(PlayerDataManager.Data.Gem); }, FailedLoadGem);
	}
	
	private void FailedLoadGem(int errCode, string errMessage)
	{
		SetGem(0);
	}

	public void SetGem(int amount)
	{
		_gemsView = amount;
		GemAmount.text = amount + string.Empty;
	}

	public void AddView(int amount)
	{
		// Adjusts only the display counter; e.g. a view of 10, then AddView(5) and ReduceView(3),
		// shows 12.
		_gemsView += amount;
		GemAmount.text = _gemsView + string.Empty;
	}

	public void ReduceView(int amount)
	{
		_gemsView -= amount;
		GemAmount.text = _gemsView + string.Empty;
	}
}
