/*
 * Loads a book in stages whose completion is polled through flags: book plus bookmark, chapter,
 * then chapter assets. Each stage keeps its argument in a field so a parameterless method can be
 * handed to OnLoadError as the retry action. The asset stage asks the server for a download path
 * and required size. It downloads if FreeSpaceChecker allows, or else raises
 * OnRequestSizeSuccessed. It then walks the chapter's commands to register their assets with
 * AssetsManager and waits for AssetsManager.HasLoadAll.
 */
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class DataLoader : MonoBehaviour
{
	private bool _chapterLoaded;
	public bool IsChapterLoaded {  get { return _chapterLoaded; } set { _chapterLoaded = value; } }
	
	private bool _isBookLoaded;
	public bool IsBookLoaded {  get { return _isBookLoaded; } set { _isBookLoaded = value; } }
	
	private static bool _isQuestionLoaded = false;
	public static bool IsQuestionLoaded {  get { return _isQuestionLoaded; } }
	

	private bool _isAssetLoaded;
	public bool IsAssetLoaded { get { return _isAssetLoaded; } }

	/// <summary>
	/// Each event starts as an empty lambda so invoking it works with no subscriber attached.
	/// </summary>
	public UnityAction OnLoadAsset = () =>
	{
	};
	
	public UnityAction<int, string, UnityAction> OnLoadError = (code, msg, onRetry) =>
	{
	};
	
	public UnityAction<UnityWebRequest,float,string> OnDownloadProgressed = (www, progress,desc) =>
	{
	};
	
	public UnityAction<float, string> OnDownloadProgress = (progress, desc) =>
	{
	};
	
	public UnityAction<string> OnRequestSizeSuccessed = (a) =>
    {
    };
	
	// Use this for initialization
	void Start ()
	{
		// After Start, every OnLoadAsset call also runs AssetsManager.LoadAllAssets; OnDestroy
		// removes it again.
		OnLoadAsset += AssetsManager.LoadAllAssets;
	}
	
	void OnDestroy()
	{
		OnLoadAsset -= AssetsManager.LoadAllAssets;
	}
	
	private string _bookId;
	public void LoadBook(string bookId)
	{
		_bookId = bookId;
		LoadBook();
	}
	
	private void LoadBook()
	{
		APIConnector.Instance.API.GetBookById(_bookId, ParseBook, FailLoadBook);
	}
	
	private void ParseBook(string data)
	{
		
	}
	
	private void ParseBook(JObject jsonObject) 
	{
		// Book is set even when it lacks an Id; in that case no bookmark load starts and
		// IsBookLoaded stays false.
		AssetsManager.Book = JsonConvert.DeserializeObject<Book>(jsonObject.ToString());
    	
    	if (AssetsManager.Book != null && !string.IsNullOrEmpty(AssetsManager.Book.Id)) 
    	{
    		VisnovSaveManager.LoadLog();
    		StartCoroutine(WaitLoadBookmark());
    	}
	}
	
	private IEnumerator WaitLoadBookmark()
	{
		VisnovSaveManager.LoadBookmark(AssetsManager.Book.Id, FailLoadBookmark);
    	// The flag is reset after use so a later load waits for a fresh result; a bookmark failure
    	// leaves this coroutine waiting, and a successful retry from FailLoadBookmark lets it
    	// finish.
    	yield return new WaitUntil(() => VisnovSaveManager.HasLoadBookmark);
    	VisnovSaveManager.HasLoadBookmark = false;
    	
    	_isBookLoaded = true;
	}
	
	private void FailLoadBook(int errorCode, string msg)
	{
		Debug.Log(errorCode + " : " + msg);
		OnLoadError.Invoke(errorCode, msg, LoadBook);
	}

	private void FailLoadBookmark(int errorCode, string msg)
	{
		// Retries only the bookmark step, since the book is already parsed and the coroutine is
		// still waiting on the flag.
		OnLoadError.Invoke(errorCode, msg, () => VisnovSaveManager.LoadBookmark(AssetsManager.Book.Id, FailLoadBookmark));
	}

	
	#region Load Chapter Data
	private string _chapterName;
	public void LoadChapterData(string fileName)
	{
		_chapterName = fileName;
		LoadChapterData();
	}
	
	private void LoadChapterData()
	{
		APIConnector.Instance.API.GetChapter(StaticData.PLAYER_ID, _chapterName, ParseChapter, FailLoadChapter);
	}
	
	private void FailLoadChapter(int errorCode, string msg)
	{
		Debug.Log(errorCode + " : " + msg);
		OnLoadError.Invoke(errorCode, msg, LoadChapterData);
	}
	
	private void ParseChapter(JObject jsonObject)
	{
		AssetsManager.Chapter = JsonConvert.DeserializeObject<Chapter>(jsonObject.ToString());
		// Both overloads mark the chapter loaded as soon as deserialization returns.
		_chapterLoaded = true;
	}
	
	private void ParseChapter(string data)
	{
		AssetsManager.Chapter = JsonConvert.DeserializeObject<Chapter>(data);
		_chapterLoaded = true;
	}
	#endregion
	
	#region Load Question
	public static void LoadQuestionData(string bookId, string chapterId)
	{
		_isQuestionLoaded = false;
	}
	
	public static void ParseQuestion(string data)
	{
		_isQuestionLoaded = true;
	}
	#endregion
	
	public void ProcessAssets()
	{
		StartCoroutine(DoParseAsset());
	}
	
	public void CheckAssets() 
	{
		// Hides any open error menu first, since this method also runs as the retry from that
		// menu.
		ErrorViewer.Instance.DeactivateMenu();
		
		int currentVerAsset = APIConnector.Instance.API.CheckVerAsset(StaticData.SELECTED_BOOK_ID);
		// Sends the chapter index plus one, e.g. index 0 is sent as 1.
		int chapterIndex = AssetsManager.GetChapterIndex() + 1;
		
		APIConnector.Instance.API.ReqBookAsset(AssetsManager.Book.Id, currentVerAsset, chapterIndex, SuccessRequest, FailedRequest);
	}
	
	private string _path;
	private void SuccessRequest(JObject obj)
	{
		// The path is kept so DownloadAssets can run later from the warning's download button or
		// from a retry.
		_path = (string)obj["path"];
		string needSpace = (string)obj["need_storage"];
		
		// When space is short, the required size goes to OnRequestSizeSuccessed instead of
		// starting a download.
		if (FreeSpaceChecker.Instance.HasSpace(needSpace)) 
		{
			DownloadAssets();
		}
		else
		{
			OnRequestSizeSuccessed(needSpace);
		}
	}
	
	private void FailedRequest(int errCode, string msg)
	{
		OnLoadError.Invoke(errCode, msg, CheckAssets);
	}
	
	public void DownloadAssets()
	{
		ErrorViewer.Instance.DeactivateMenu();
		// Progress goes to OnDownloadProgress subscribers; on success the assets are parsed, and
		// on failure this method is the retry.
		APIConnector.Instance.API.DownloadChapter(_path, OnDownloadProgress, SuccessLoadAsset, FailLoadAsset);
	}
	
	private void SuccessLoadAsset()
	{
		ProcessAssets();
	}
	
	private void FailLoadAsset(int errorCode, string msg)
	{
		OnLoadError.Invoke(errorCode, msg, DownloadAssets);
	}
	
	private IEnumerator DoParseAsset()
	{
		CacheAssets();
		// IsAssetLoaded becomes true only after AssetsManager reports all queued assets loaded.
		yield return new WaitUntil(() => AssetsManager.HasLoadAll);
		_isAssetLoaded = true;
	}
	
	private void CacheAssets() 
	{
		// Commands are dispatched on their Type string and cast with as; types not listed register
		// nothing.
		for (int i = 0; i < AssetsManager.Chapter.CommandList.Count; i++) 
		{
			switch (AssetsManager.Chapter.CommandList[i].Type) 
			{
				// All speaking commands register by character or caller name, SetVideoCaller
				// shares the character cache and SetPhoneBG the background cache.
				case "Say":
					Say say = AssetsManager.Chapter.CommandList[i] as Say;
					AssetsManager.AddSayCache(say.CharacterName);
					break;
				case "ChangeBG":
					ChangeBG bg = AssetsManager.Chapter.CommandList[i] as ChangeBG;
					AssetsManager.AddBGCache(bg);
					break;
				case "PlayBGM":
					PlayBGM bgm = AssetsManager.Chapter.CommandList[i] as PlayBGM;
					AssetsManager.AddBGMCache(bgm);
					break;
				case "PlaySFX":
					PlaySFX sfx = AssetsManager.Chapter.CommandList[i] as PlaySFX;
					AssetsManager.AddSFXCache(sfx);
					break;
				case "SayChat":
					SayChat chat = AssetsManager.Chapter.CommandList[i] as SayChat;
					AssetsManager.AddSayCache(chat.CharaName);
					break;
				case "SayVideoCall":
					SayVideoCall sayCall = AssetsManager.Chapter.CommandList[i] as SayVideoCall;
					AssetsManager.AddSayCache(sayCall.CharacterName);
					break;
				case "StartVideoCall":
					StartVideoCall startCall = AssetsManager.Chapter.CommandList[i] as StartVideoCall;
					AssetsManager.AddSayCache(startCall.CallerName);
					break;
				case "SetAvatar":
					SetAvatar avatar = AssetsManager.Chapter.CommandList[i] as SetAvatar;
					AssetsManager.AddAvatarCache(avatar);
					break;
				case "SetCharacter":
					SetCharacter chara = AssetsManager.Chapter.CommandList[i] as SetCharacter;
					AssetsManager.AddCharaCache(chara);
					break;
				case "SetVideoCaller":
					SetVideoCaller caller = AssetsManager.Chapter.CommandList[i] as SetVideoCaller;
					AssetsManager.AddCharaCache(caller);
					break;
				case "SetPhoneBG":
					SetPhoneBG phoneBG = AssetsManager.Chapter.CommandList[i] as SetPhoneBG;
					AssetsManager.AddBGCache(phoneBG);
					break;
				case "ShowFeedback":
					ShowFeedback feedback = AssetsManager.Chapter.CommandList[i] as ShowFeedback;
					AssetsManager.AddIconCache(feedback.IconId, feedback.IconName);
					break;
				case "ImageChoice":
					ImageChoice imageChoice = AssetsManager.Chapter.CommandList[i] as ImageChoice;
					AssetsManager.AddImageCache(imageChoice.ImageId, imageChoice.ImageName);
					break;
				case "FullImageChoice":
					FullImageChoice fullChoice = AssetsManager.Chapter.CommandList[i] as FullImageChoice;
					AssetsManager.AddFullImageCache(fullChoice.ImageId, fullChoice.ImageName);
					break;
			}
		}
		
		// Fired only after every command has registered, so LoadAllAssets sees the complete set.
		OnLoadAsset();
	}
}
