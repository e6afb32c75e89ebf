/*
 * Tracks opened pop-ups and pages as a stack, so Escape closes the most recent one, or shows the
 * exit dialog when none is open. An entry's close action is expected to call RemoveUI with the
 * same id; that drops the entry and fires OnAllUIClosed when the last one goes. Only one page
 * stays active: adding a page with a different id closes the previous page.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeUIViewer : MonoBehaviour
{
	private static HomeUIViewer _instance;

	public bool IsBackEnabled = true;
	
	public UnityEngine.Events.UnityAction OnAllUIClosed = () => {};
	
	public UITable ContentTable;

	/// <summary>
	/// Open UIs in the order they were opened; the last entry is the one Escape closes.
	/// </summary>
	private List<GeneralUIData> _openedUI = new List<GeneralUIData>();

	/// <summary>
	/// Only the keys are read here, to reject duplicate ids and to count the open UIs.
	/// </summary>
	private Dictionary<string, int> _uiList = new Dictionary<string, int>();

	private SettingsViewer _activePage;

	public static HomeUIViewer Instance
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
	
	// Use this for initialization
	void Start ()
	{
		MemoryManager.Instance.UnloadUnusedAssets();
		
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeScreen")
			MyAnalytics.SendFirstTime("HomeScreen", null);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape is ignored while back is disabled or while an error dialog is showing.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(!IsBackEnabled)
				return;
			
			if (ErrorViewer.Instance != null && ErrorViewer.Instance.Container.activeSelf)
				return;

			if (_openedUI.Count == 0)
			{
				if(ExitViewer.Instance != null)
					ExitViewer.Instance.DisplayExit();
				
				return;	
			}

			CloseLastUI();
		}
	}

	public void CloseLastUI()
	{
		// Invokes only the close action; the entry stays until RemoveUI is called with its id.
		// Needs at least one open UI, which Update checks before calling.
		_openedUI[_openedUI.Count - 1].OnClose();
	}
	
	public void AddOpenPopUp(string id, UnityEngine.Events.UnityAction closeAction)
	{
		if (_uiList.ContainsKey(id))
			return;
		
		_openedUI.Add(new GeneralUIData(id, closeAction));
		_uiList.Add(id, _openedUI.Count - 1);
	}

	public void AddOpenPage(string id, UnityEngine.Events.UnityAction closeAction, SettingsViewer page)
	{
		if (_uiList.ContainsKey(id))
			return;
		
		_openedUI.Add(new GeneralUIData(id, closeAction));
		_uiList.Add(id, _openedUI.Count - 1);

		// The previous page is closed only after the new entry has been pushed.
		if (_activePage != null && _activePage.SettingId != id)
		{
			_activePage.CloseSetting();
		}
		
		_activePage = page;
	}

	public void RemoveUI(string id)
	{
		if (_uiList.ContainsKey(id))
		{
			RemoveFromList(id);
			_uiList.Remove(id);
			// Fires once the last tracked id is removed.
			if (_uiList.Count == 0)
				OnAllUIClosed();
		}
	}

	private void RemoveFromList(string id)
	{
		for (int i = 0; i < _openedUI.Count; i++)
		{
			if (id == _openedUI[i].Id)
			{
				_openedUI.RemoveAt(i);
				break;
			}
		}
	}

	public int GetQueueCount()
	{
		return _uiList.Count;
	}
}
