/*
 * Snapshot of playback position in a chapter and of what the scene shows: background, music,
 * ambience, characters, phone chat or call, and effects.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class VisnovStateData
{
	public string ChapterId;
	public string BlockName;
	/// <summary>
	/// -1 marks that no command has been reached yet; ClearAll resets to the same value.
	/// </summary>
	public int CommandIndex = -1;
	public PlayBGM BGM;
	public string BGId;
    public string BGPosition;
	public Dictionary<string, CharacterData> CharaData;
	public List<SayChat> Chats;
	public string PhoneBG;
	public string CallerId;
	public string CallerExpression;
    public StartChat ChatData;
	public bool IsChat,IsVideo,IsQuestionnaire;
	public bool IsCallerShown = true;
	public PlayAmbience Ambience;
	public int VFXType = -1;
	private string _bookId;
	public string BookId
	{
		get { return _bookId; }
		set { _bookId = value; }
	}

	/// <summary>
	/// Resets position and scene fields but leaves Ambience, CallerExpression, IsCallerShown and
	/// BookId untouched.
	/// </summary>
	public void ClearAll()
	{
		ChapterId = string.Empty;
		BlockName = string.Empty;
		CommandIndex = -1;
		BGM = null;
		ChatData = null;
		BGId = string.Empty;
		BGPosition = string.Empty;
		CharaData = null;
		Chats = null;
		PhoneBG = string.Empty;
		CallerId = string.Empty;
		IsChat = false;
		IsVideo = false;
		IsQuestionnaire = false;
		VFXType = -1;
	}
}
