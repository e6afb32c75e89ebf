/*
 * Shows the quest page. SetQuest switches between the quest list and the empty panel, grows a
 * pooled list of row viewers so there is one row per quest, then lets UpdateData fill the rows
 * (event quests first, then daily quests) and hides any rows left over. While filling, UpdateData
 * turns on the notification marker if a quest is complete but unclaimed, and stores a countdown
 * that Update lowers each frame and writes into the Timer label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

using PELROVIO;

/// <summary>
/// Viewer for Quest page
/// </summary>
public class QuestViewer : MonoBehaviour
{
	public ObjectPool QuestPool;
	public UITable QuestTable;

	public GameObject PaddingBottom;

	public GameObject Loading;
	public GameObject Notif;

	public GameObject Available;
	public GameObject NoQuest;

	public UILabel Timer;

	/// <summary>
	/// Row viewers in display order, created lazily by SpawnQuest or SetQuest and reused on later
	/// calls.
	/// </summary>
	private List<QuestItemViewer> _items;

	public UnityEngine.Events.UnityAction OnClickQuest = delegate
	{

	};

	/// <summary>
	/// Remaining countdown in seconds; once it is zero or below, Update stops touching the label.
	/// </summary>
	private float _timer;
	void Update()
	{
		if (_timer > 0)
		{
			// cd
			_timer -= Time.deltaTime;

			if (_timer > 0)
			{
				// The label is clamped to zero on the frame the countdown passes zero, so a
				// negative time is never shown.
				Timer.text = StaticData.ConverToHHMMSS((int)_timer);
			}
			else
			{
				Timer.text = StaticData.ConverToHHMMSS(0);
			}
		}
	}

	public void ClickQuestButton()
	{
        MyAnalytics.SendIntData("Quest", "Tap Quest");
		OnClickQuest.Invoke();
	}

	/// <summary>
	/// Takes count objects from the pool and keeps only those that carry a QuestItemViewer; click
	/// handlers are added to the newly taken rows only.
	/// </summary>
	public void SpawnQuest(int count)
	{
		if (_items == null)
		{
			// first init
			_items = new List<QuestItemViewer>();
		}
		for (int i = 0; i < count; i++)
		{
			var go = QuestPool.GetPooledObject();
			var viewer = go.GetComponent<QuestItemViewer>();
			if (viewer != null)
			{
				viewer.gameObject.SetActive(true);
				viewer.OnGoClicked += FilterUIListener.Instance.FilterBook;
				viewer.OnClaimClicked += QuestUIListener.Instance.ClaimQuest;

				_items.Add(viewer);
			}
		}
		// Moves the padding object behind the new rows before the table lays them out.
		PaddingBottom.transform.SetAsLastSibling();
		QuestTable.Reposition();
	}

	public void ShowNoQuest()
	{
		Available.SetActive(false);
		NoQuest.SetActive(true);

		QuestTable.Reposition();
	}

	public void SetQuest(PELROVIO.QuestList list)
	{
		if (list != null && (list.Daily.Count > 0 || list.Event.Count > 0))
		{
			Available.SetActive(true);
			NoQuest.SetActive(false);
		}
		else
		{
			Available.SetActive(false);
			NoQuest.SetActive(true);
		}

		// A null list only shows the empty panel; existing rows keep their old content.
		if (list == null)
		{
			return;
		}

		// Grows the pool only when there are fewer rows than quests; e.g. 3 rows with 2 daily and
		// 3 event quests spawns 2 more.
		if (_items == null || _items.Count < list.Daily.Count + list.Event.Count)
		{
			if (_items == null)
			{
				_items = new List<QuestItemViewer>();
			}

			SpawnQuest((list.Daily.Count + list.Event.Count) - _items.Count);
		}

		// Rows past the last filled index hold no quest; e.g. 5 rows and 3 quests hides rows 3 and
		// 4.
		int i = UpdateData(list);
		for (int x = i; x < _items.Count; x++)
		{
			_items[x].gameObject.SetActive(false);
		}

		QuestTable.Reposition();
	}

	/// <summary>
	/// Returns how many rows were filled, the event count plus the daily count, which SetQuest uses
	/// as the first row to hide. Expects _items to already hold at least that many rows.
	/// </summary>
	public int UpdateData(PELROVIO.QuestList list)
	{
		bool isNotif = false;

		int i = 0;
		for (int x = 0; x < list.Event.Count; x++)
		{
			if (!_items[i].gameObject.activeSelf)
			{
				_items[i].gameObject.SetActive(true);
			}

			_items[i].SetQuest(list.Event[x].Id, list.Event[x].Quest, list.Event[x].Progress, list.Event[x].QCount);
			_items[i].SetReward(list.Event[x].Reward.Type, list.Event[x].Reward.Num);
			_items[i].SetFilter(list.Event[x].QFilter.By, list.Event[x].QFilter.Obj);
			_items[i].SetClaim(list.Event[x].IsClaim);

			// Notif is only switched on inside the loops and switched off at the end when no quest
			// set it, so one pending quest keeps it on.
			if (list.Event[x].IsComplete && !list.Event[x].IsClaim)
			{
				Notif.SetActive(true);
				isNotif = true;
			}

			if (list.Event[x].IsClaim)
			{
				_items[i].SetClaimed();
			}

			// With several timed quests, the last one filled wins because each overwrites _timer.
			if (list.Event[x].Timer > 0)
			{
				// cd countdown
				_timer = list.Event[x].Timer;
			}

			i++;
		}
		for (int x = 0; x < list.Daily.Count; x++)
		{
			if (!_items[i].gameObject.activeSelf)
			{
				_items[i].gameObject.SetActive(true);
			}

			_items[i].SetQuest(list.Daily[x].Id, list.Daily[x].Quest, list.Daily[x].Progress, list.Daily[x].QCount);
			_items[i].SetReward(list.Daily[x].Reward.Type, list.Daily[x].Reward.Num);
			_items[i].SetFilter(list.Daily[x].QFilter.By, list.Daily[x].QFilter.Obj);
			_items[i].SetClaim(list.Daily[x].IsClaim);

			if (list.Daily[x].IsComplete && !list.Daily[x].IsClaim)
			{
				Notif.SetActive(true);
				isNotif = true;
			}
			if (list.Daily[x].Timer > 0)
			{
				// cd countdown
				_timer = list.Daily[x].Timer;
			}

			i++;
		}

		if (_timer > 0)
		{
			// cd countdown
			Timer.text = StaticData.ConverToHHMMSS((int)_timer);
		}

		if (!isNotif)
		{
			Notif.SetActive(false);
		}

		return i;
	}
}
