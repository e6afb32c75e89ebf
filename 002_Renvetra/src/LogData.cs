/*
 * Keeps a capped backlog of dialogue entries for the current book, saved to local storage under a
 * per-book key after every change.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LogData
{
	public List<Log> Logs;

	public void AddLog(Log log)
	{
		if (Logs == null) Logs = new List<Log>();
		if (Logs.Count > 0)
		{
			// Skips an entry whose Index equals the last one, so the same line logged twice in a
			// row is kept once.
			if (Logs[Logs.Count-1].Index == log.Index) return;
		}

		if (Logs.Count < Constant.MAX_LOG)
		{
			Logs.Add(log);
		}
		else
		{
			Logs.RemoveAt(0);
			Logs.Add(log);
		}
		Save();
	}

	public void Load()
	{
		string json = LocalStorageRepository.GetString("log_"+AssetsManager.Book.Id, "");
		JsonUtility.FromJsonOverwrite(json, this);
	}

	private void Save()
	{
		string saveJson = JsonUtility.ToJson(this);
		LocalStorageRepository.SetString("log_"+AssetsManager.Book.Id, saveJson);
	}

	public void ClearLog()
	{
		if (Logs != null)
		{
			Logs.Clear();
			
		}
		Save();
	}
}
