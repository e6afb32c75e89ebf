/*
 * Singleton that, once SetUpDelegate subscribes it to the controller's three say events, turns
 * each spoken line into a Log entry in the save manager's log data.
 */
using UnityEngine;
using UnityEngine.Events;

public class LogListener : MonoBehaviour
{
	private static LogListener _instance;
	public static LogListener Instance { get { return _instance; } }

	private void Awake()
	{
		// A second instance destroys only this component, not its GameObject.
		if (_instance == null) _instance = this;
		else Destroy(this);
	}
	private void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	public void SetUpDelegate()
	{
		// Needs VisnovController.Instance to exist; the overload for each event is chosen by the
		// event's parameter type.
		VisnovController.Instance.OnSayExecuted += UpdateLog;
		VisnovController.Instance.OnSayVideoExecuted += UpdateLog;
		VisnovController.Instance.OnSayChatExecuted += UpdateLog;
	}

	void UpdateLog(Say say)
	{
		Log newLog = new Log();
		newLog.Index = say.Index;
		// A non-empty Alias replaces the character name; the dialogue has its variables filled in
		// first and its tokens removed second.
		newLog.Name = TextTagParser.ReplaceVariable(string.IsNullOrEmpty(say.Alias) ? say.CharacterName : say.Alias);
		newLog.Dialog = TextTagParser.ReplaceVariable(say.Dialog);
		newLog.Dialog = TextTagParser.RemoveToken(newLog.Dialog);
		VisnovSaveManager.LogData.AddLog(newLog);
	}

	void UpdateLog(SayVideoCall say)
	{
		Log newLog = new Log();
		newLog.Index = say.Index;
		newLog.Name = TextTagParser.ReplaceVariable(string.IsNullOrEmpty(say.Alias) ? say.CharacterName : say.Alias);
		newLog.Dialog = TextTagParser.ReplaceVariable(say.Dialog);
		newLog.Dialog = TextTagParser.RemoveToken(newLog.Dialog);
		VisnovSaveManager.LogData.AddLog(newLog);
	}

	void UpdateLog(SayChat say)
	{
		Log newLog = new Log();
		newLog.Index = say.Index;
		// Same steps as above, but chat lines keep the speaker in CharaName and the text in
		// ChatText.
		newLog.Name = TextTagParser.ReplaceVariable(string.IsNullOrEmpty(say.Alias) ? say.CharaName : say.Alias);
		newLog.Dialog = TextTagParser.ReplaceVariable(say.ChatText);
		newLog.Dialog = TextTagParser.RemoveToken(newLog.Dialog);
		VisnovSaveManager.LogData.AddLog(newLog);
	}
}
