/*
 * Holds the player's progress for the open book in static fields: BookmarkData carries variables,
 * last chapter, unlocked CGs and premium choices, and its StateData records the scene being shown.
 * LoadBookmark fetches the bookmark and fills missing fields from the player and
 * AssetsManager.Book. It then fetches StateData and only then raises HasLoadBookmark, which never
 * clears itself, so callers reset it. Scene commands call the setters to mirror the screen, and
 * the SaveBookmarkToServer overloads serialize the whole BookmarkData. Most members dereference
 * BookmarkData or StateData without checks, so they assume a bookmark has loaded.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
public static class VisnovSaveManager
{
	public static BookmarkData BookmarkData;
	public static LogData LogData;
	
	/// <summary>
	/// Throws while BookmarkData is null; StateData itself is non-null once SuccessLoadState has
	/// run.
	/// </summary>
	public static VisnovStateData StateData
	{
		get { return BookmarkData.StateData; }
	}
	
	private static bool _hasLoadBookmark = false;
	public static bool HasLoadBookmark {  get { return _hasLoadBookmark; } set { _hasLoadBookmark = value; } }
	private static UnityAction<int, string> _onLoadFailed;

	#region Save
	
	public static void Init() 
	{
	}
	
	public static string GetBookmarkJson()
	{
		return JsonConvert.SerializeObject(BookmarkData);
	}
	
	/// <summary>
	/// Applies the command to the first TempVar with the same name; Variables is left untouched.
	/// </summary>
	public static void SetVariable(SetVariable variable)
    {
    	if (BookmarkData.TempVar == null)
        {
            Debug.Log("Cannot set variable because Variables are not defined");
            return;
        }
        
        int index = -1;
        
        for (int i = 0; i < BookmarkData.TempVar.Count; i++)
        {
        	if (variable.VarName == BookmarkData.TempVar[i].Name)
            {
            	index = i;
                break;
            }
        }
        
        // An unknown variable name is ignored without logging.
        if (index == -1) 
        {
        	return;
        }
        
        // Strings and booleans support only Assign; other operators, and unknown VarType values,
        // change nothing.
        if (variable.VarType == (int)EnumList.VarType.String)
        {
        	switch (variable.Operator)
            {
            	case (int)EnumList.Operator.Assign:
                	BookmarkData.TempVar[index].StringValue = variable.StringValue;
                    break;
            }
        }
        else if (variable.VarType == (int)EnumList.VarType.Int) 
        {
            switch (variable.Operator)
            {
                case (int)EnumList.Operator.Assign:
                    BookmarkData.TempVar[index].IntValue = variable.IntValue;
                    break;
                case (int)EnumList.Operator.Add:
                    BookmarkData.TempVar[index].IntValue += variable.IntValue;
                    break;
                case (int)EnumList.Operator.Subtract:
                    BookmarkData.TempVar[index].IntValue -= variable.IntValue;
                    break;
                case (int)EnumList.Operator.Divide:
                    // Division by zero is skipped, and integer division truncates, e.g. 7 divided
                    // by 2 leaves 3.
                    if (variable.IntValue != 0)
                    {
                        BookmarkData.TempVar[index].IntValue /= variable.IntValue;
                    }
                    break;
                case (int)EnumList.Operator.Multiply:
                    BookmarkData.TempVar[index].IntValue *= variable.IntValue;
                    break;
            }
        }
        else if (variable.VarType == (int)EnumList.VarType.Boolean)
        {
        	switch (variable.Operator)
            {
            	case (int)EnumList.Operator.Assign:
                	BookmarkData.TempVar[index].BoolValue = variable.BoolValue;
                    break;
            }
        }
    }
    
    public static void SaveVariable(Variable variable) 
    {
   	 	// Copies all three typed values into the first TempVar with the same name; throws if
   	 	// TempVar is null and does nothing when no name matches.
   	 	for (int i = 0; i < BookmarkData.TempVar.Count; i++)
        {
        	if (BookmarkData.TempVar[i].Name == variable.Name)
            {
            	BookmarkData.TempVar[i].IntValue = variable.IntValue;
                BookmarkData.TempVar[i].StringValue = variable.StringValue;
                BookmarkData.TempVar[i].BoolValue = variable.BoolValue;
            	break;
            }
        }
    }
    
    public static Variable GetVariable(string varName)
    {
        return BookmarkData.GetVariable(varName);
    }
    
    public static void SaveBookmarkToServer() 
    {
    	string json = JsonConvert.SerializeObject(BookmarkData);
    	// Always sends isEndChapter false and uses the default handlers below.
    	APIConnector.Instance.API.SaveState(StaticData.PLAYER_ID, BookmarkData.BookId, json, false, SuccessSaveBookmark, FailSaveBookmark);
    }
    
    public static void SaveBookmarkToServer(UnityAction<JObject> OnSuccessed, UnityAction<int, string> OnFailed, bool isEndChapter = false)
    {
    	string json = JsonConvert.SerializeObject(BookmarkData);
    	// Passes isEndChapter and the caller's handlers straight to SaveState.
    	APIConnector.Instance.API.SaveState(StaticData.PLAYER_ID, BookmarkData.BookId, json, isEndChapter, OnSuccessed, OnFailed);
    }
    
    private static void SuccessSaveBookmark(JObject jsonObject)
    {
    	Debug.Log("Save successful");
    }
    
    private static void FailSaveBookmark(int error_code, string msg)
    {
    	Debug.Log("Failed to save");
    	// The unsaved bookmark is handed to BatchManager; the overload with handlers leaves
    	// failures to its caller.
    	BatchManager.AddBatch(BookmarkData);
    }
    #endregion
    
    #region Load
    /// <summary>
    /// Starts a two-step load: the bookmark first, then its state in SuccessLoadBookmark.
    /// Completion is signalled only by HasLoadBookmark; a failure of either step goes to onFailed.
    /// </summary>
    public static void LoadBookmark(string bookId, UnityAction<int, string> onFailed)
    {
    	// One static failure handler serves both request steps, so a new call replaces the handler
    	// of any load still in flight.
    	_onLoadFailed = onFailed;
    	if (BookmarkData == null) 
        {
        	// Created only when absent; SuccessLoadBookmark replaces it with the server's copy.
        	BookmarkData = new BookmarkData();
        }
        
        APIConnector.Instance.API.GetBookmark(StaticData.PLAYER_ID, bookId, SuccessLoadBookmark, FailLoadBookmark);
    }
    
    private static void SuccessLoadBookmark(JObject jsonObject)
    {
    	string json = jsonObject.ToString();
        BookmarkData = JsonConvert.DeserializeObject<BookmarkData>(json);
                
        // Missing ids are filled from the current player and AssetsManager.Book, which must
        // already be loaded.
        if (string.IsNullOrEmpty(BookmarkData.PlayerId)) 
        {
        	BookmarkData.PlayerId = StaticData.PLAYER_ID;
        }
        
        if (string.IsNullOrEmpty(BookmarkData.BookId))
        {
        	BookmarkData.BookId = AssetsManager.Book.Id;
        }
        
        // A missing or empty list is seeded with copies of the book's UsedVariable, so Variables,
        // TempVar and the book's defaults change apart.
        if (BookmarkData.Variables == null || BookmarkData.Variables.Count == 0)
        {
        	if (AssetsManager.Book.UsedVariable != null) {
	        	BookmarkData.Variables = AssetsManager.Book.UsedVariable.ConvertAll(v => v.Copy());
	        }
	        else
	        {
	        	BookmarkData.Variables = new List<Variable>();
	        }
        }
        
        if (BookmarkData.TempVar == null || BookmarkData.TempVar.Count == 0)
        {
        	if (AssetsManager.Book.UsedVariable != null) {
	        	BookmarkData.TempVar = AssetsManager.Book.UsedVariable.ConvertAll(v => v.Copy());
	        }
	        else
	        {
	        	BookmarkData.TempVar = new List<Variable>();
	        }
        }
        
        // An empty list replaces a missing one; other lists such as CGList are created on first
        // use.
        if (BookmarkData.PremiumChoices == null)
        {
        	BookmarkData.PremiumChoices = new List<string>();
        }
    	
    	// The state request uses the BookId settled above; HasLoadBookmark is raised only in its
    	// success handler.
    	APIConnector.Instance.API.LoadState(StaticData.PLAYER_ID, BookmarkData.BookId, SuccessLoadState, FailLoadState);
    }
    
    /// <summary>
    /// A failure here never sets HasLoadBookmark; the caller hears of it through onFailed.
    /// </summary>
    private static void FailLoadBookmark(int errorCode, string msg)
    {
    	Debug.Log(errorCode + " : " + msg);
    	_onLoadFailed(errorCode, msg);
    }
    
    private static void SuccessLoadState(JObject jsonObject)
    {
    	string json = jsonObject.ToString();
        BookmarkData.StateData = JsonConvert.DeserializeObject<VisnovStateData>(json);
        // A null result becomes a fresh state, so StateData is set after a successful load.
        if (BookmarkData.StateData == null) 
        {
        	BookmarkData.StateData = new VisnovStateData();
        }
        
    	// Set last, after StateData exists, so a waiting caller can read it at once.
    	_hasLoadBookmark = true;
    }
    
    private static void FailLoadState(int errorCode, string msg)
    {
    	Debug.Log(errorCode + " : " + msg);
    	// Like FailLoadBookmark, this leaves HasLoadBookmark false.
    	_onLoadFailed(errorCode, msg);
    }
    #endregion
    
    
    public static void SetChapter(string chapterId) 
    {
    	BookmarkData.LastChapter = chapterId;
    }
    
    /// <summary>
    /// Records the resume point: chapter, block and command index.
    /// </summary>
    public static void SetLastIndex(string chapterId, string blockName, int commandIndex)
    {
        StateData.ChapterId = chapterId;
        StateData.BlockName = blockName;
        StateData.CommandIndex = commandIndex;
    }
    
    public static void SetBG(string bgId)
    {
    	// Each background change resets the position to "left"; SetBGPosition must follow to
    	// change it.
    	StateData.BGPosition = "left";
    	StateData.BGId = bgId;
    }
    
    public static void SetBGM(PlayBGM bgm)
    {
    	StateData.BGM = bgm;
    }
    
    public static void SetVFX(PlayVFX vfx)
    {
        StateData.VFXType = vfx.VFXType;
    }
    
    public static void StopVFX()
    {
        StateData.VFXType = -1;
    }
    
    public static void StopBGM() 
    {
        if (StateData.BGM != null) 
        {
        	// The BGM entry is kept with an empty SoundId rather than set to null; with no BGM
        	// recorded nothing changes.
        	StateData.BGM.SoundId = string.Empty;
        }
    }
    
    public static void SetAmbience(PlayAmbience ambience)
    {
    	StateData.Ambience = ambience;
    }
    
    public static void StopAmbience() 
    {
        if (StateData.Ambience != null) 
        {
        	StateData.Ambience.SoundId = string.Empty;
        }
    }
    
    public static void SetChara(string charaId, CharacterData data)
    {
    	if (StateData.CharaData == null)
        {
            StateData.CharaData = new Dictionary<string, CharacterData>();
        }
        
        // The dictionary is created on first use; an existing charaId has its data replaced,
        // otherwise it is added.
        if (StateData.CharaData.ContainsKey(charaId))
        {
            StateData.CharaData[charaId] = data;
        }
        else 
        {
            StateData.CharaData.Add(charaId, data);
        }
    }
    
    public static void AddChatHistory(SayChat chat)
    {
    	// The list is created on first use, so the first chat is always appended.
    	if (StateData.Chats == null)
        {
            StateData.Chats = new List<SayChat>();
        }
        
        if (StateData.Chats != null && StateData.Chats.Count > 0) 
        {
        	// Only the last entry is compared, so a chat whose Index equals the previous one is
        	// skipped, e.g. last Index 4 then 4 again adds nothing, while 5 is appended.
        	if (StateData.Chats[StateData.Chats.Count - 1].Index != chat.Index)
            {
            	StateData.Chats.Add(chat);
            }
        }
        else 
        {
        	StateData.Chats.Add(chat);
        }
    }
    
    public static void SetPhoneBG(string bgId)
    {
    	StateData.PhoneBG = bgId;
    }
    
    public static void SetCaller(string callerId)
    {
    	StateData.CallerId = callerId;
    }
    
    public static void SetCallerExpression(string expression) 
    {
    	StateData.CallerExpression = expression;
    }
    
    public static void SetChatMode(bool isChat)
    {
    	StateData.IsChat = isChat;
        // Leaving chat mode clears the start data and the chat history in the same step.
        if (!isChat)
        {
            StateData.ChatData = null;
            
            if (StateData.Chats != null) 
            {
            	StateData.Chats.Clear();
            }
        }
    }
    
    public static void SetVideoMode(bool isVideo)
    {
        StateData.IsVideo = isVideo;
        // Leaving video mode empties PhoneBG and CallerId but keeps CallerExpression and
        // IsCallerShown.
        if (!isVideo)
        {
            StateData.PhoneBG = string.Empty;
            StateData.CallerId = string.Empty;
        }
    }
    
    public static void SetBGPosition(string position)
    {
        StateData.BGPosition = position;
    }
    
    public static void SetStartChat(StartChat data)
    {
    	StateData.ChatData = data;
    }
    
    public static void SetShowCaller(ShowCaller showCaller)
    {
        StateData.IsCallerShown = showCaller.IsCallerShown;
    }
    
    public static void SaveCG(string bgId) 
    {
    	if (BookmarkData.CGList == null) 
        {
        	BookmarkData.CGList = new List<string>();
        }
        
        for (int i = 0; i < BookmarkData.CGList.Count; i++)
        {
        	Debug.Log("CG PLayer: " + BookmarkData.CGList[i]);
        }
        
        bool hasExist = false;
        // A linear search keeps CGList free of duplicates; an id already present is only logged.
        for (int i = 0; i < BookmarkData.CGList.Count; i++)
        {
        	if (BookmarkData.CGList[i] == bgId) 
            {
            	Debug.Log("ALREADY HAS CG " + bgId);
            	hasExist = true;
            	break;
            }
        }
        
        if (!hasExist) 
        {
        	Debug.Log("ADD CG: " + bgId);
        	BookmarkData.CGList.Add(bgId);
        }
    }
    
    public static void SetQuestion()
    {
    	// Written through BookmarkData directly, with the same non-null requirement as StateData.
    	BookmarkData.StateData.IsQuestionnaire = true;
    }
    
    public static void LoadLog()
    {
    	// LogData is created once and reused, while Load runs on every call.
    	if (LogData == null) 
    	{
            LogData = new LogData();
        }
        
        LogData.Load();
    }
    
    public static bool HasChoice(string choiceId)
    {
    	if (BookmarkData.PremiumChoices == null || BookmarkData.PremiumChoices.Count == 0)
        {
        	return false;
        }
        
        for (int i = 0; i < BookmarkData.PremiumChoices.Count; i++)
        {
            // Entries are keyed by chapter and choice, e.g. chapter c1 and choice a match the
            // entry c1_a.
            if ((AssetsManager.Chapter.Id + "_" + choiceId) == BookmarkData.PremiumChoices[i]) 
            {
            	return true;
            }
        }
        
        return false;
    }
}
