/*
 * Mirrors the saved dialogue log into pooled rows. The row list grows to match the log and never
 * shrinks, and row i always shows log entry i. After filling, a coroutine waits until the table is
 * visible, lays it out and scrolls to the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogViewer : MonoBehaviour
{
	public ObjectPool LogPool;
	public UITable LogTable;
	public UIScrollBar ScrollBar;

	private List<LogItem> Items;

	public void UpdateLog()
	{
		if (Items == null)
		{
			Items = new List<LogItem>();
		}

		if (Items.Count < VisnovSaveManager.LogData.Logs.Count)
		{
			// Fetches only the missing rows. For example, 10 log entries and 7 rows give i = 3, so
			// three rows are taken from the pool.
			for (int i = VisnovSaveManager.LogData.Logs.Count - Items.Count, j = 0; j < i; j++)
			{
				GameObject obj = LogPool.GetPooledObject();
				obj.SetActive(true);

				LogItem item = obj.GetComponent<LogItem>();

				Items.Add(item);
			}
		}

		// Rows past the end of a cleared or shorter log are hidden.
		for (int i = 0; i < Items.Count; i++)
		{
			Items[i].gameObject.SetActive(i < VisnovSaveManager.LogData.Logs.Count);
			if (i < VisnovSaveManager.LogData.Logs.Count)
				Items[i].SetLog(VisnovSaveManager.LogData.Logs[i].Name, VisnovSaveManager.LogData.Logs[i].Dialog);
		}

		StartCoroutine(WaitActive());
	}

	private IEnumerator WaitActive()
	{
		// The table is repositioned only once it is active in the hierarchy. After a 0.1 s pause
		// the scrollbar is set to 1, which is the bottom of the log.
		yield return new WaitUntil(() => LogTable.gameObject.activeInHierarchy);
		LogTable.Reposition();
		yield return new WaitForSeconds(0.1f);
		ScrollBar.value = 1;
	}
}
