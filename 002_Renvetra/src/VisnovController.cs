using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using static EnumList;
using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// Controller for all visual novel UI (KINETIC).
/// There are 5 kind of UI commands (can be observed from the Say command, UI prefab object, and UIListener receiver):
/// - Say: trigger the character expression (and also dialogue box) - "Say" command
/// - Background: trigger the background - "ChangeBG" command
/// - VNChoice: trigger premium choice - "ChoiceDesc" command
/// - VNVideo: trigger the video call simulation - "SayVideoCall" command
/// - VNChat: trigger the messanger simulation - "SayChat" command
/// </summary>
public class VisnovController : MonoBehaviour
{
	/// <summary>
	/// Delegate used when the chapter has ended
	/// </summary>
	public UnityAction OnChapterEnded = delegate() { };
	/// <summary>
	/// Delegate used when user press the option that leads him/her to the question
	/// </summary>
	public UnityAction OnQuestionReady = delegate() { };

	public UnityAction OnSendChapterFinish = delegate() { };

	
	public UnityAction OnBack = delegate() { };
	/// <summary>
	/// Delegate used when the user wants to continue with the fast forward command
	/// </summary>
	public UnityAction<bool> OnFastForwarded = delegate(bool isFastForward) { };

	/// <summary>
	/// Delegate used when the user wants to skip through the whole chapter
	/// </summary>
	public UnityAction<bool> OnSkip = delegate(bool isSkip) { };

	/// <summary>
	/// Delegate used when the say command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.Say"/>
	/// </summary>
	public UnityAction<Say> OnSayExecuted = delegate(Say say) { };
	/// <summary>
	/// Delegate used when the change background command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNChangeBGUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.ChangeBG"/>
	/// </summary>
	public UnityAction<ChangeBG> OnChangeBGExecuted = delegate(ChangeBG changeBG) { };
	/// <summary>
	/// Delegate used when the choice command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayUI"/>.
	/// </summary>
	public UnityAction<Choice> OnChoiceExecuted = delegate(Choice choice) { };
	/// <summary>
	/// Delegate used when the choice description command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.ChoiceDesc"/>
	/// </summary>
	public UnityAction<ChoiceDesc> OnChoiceDescExecuted = delegate(ChoiceDesc desc) { };
	/// <summary>
	/// Delegate used when the fade command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNChangeBGUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.Fade"/>
	/// </summary>
	public UnityAction<Fade> OnFadeExecuted = delegate(Fade fade) { };
	/// <summary>
	/// Delegate used when one of the commands that required all dialogue boxes to be hide executed. The delegate is sent by <see cref="VisnovController"/> and received in all objects related to the VN UI.
	/// </summary>
	public UnityAction OnHideBoxesExecuted = delegate() { };

	public UnityAction<ImageChoice> OnImageChoiceExecuted = delegate(ImageChoice choice) { };
	/// <summary>
	/// Delegate used when the move background command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNChangeBGUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.MoveBG"/>
	/// </summary>
	public UnityAction<MoveBG> OnMoveBGExecuted = delegate(MoveBG move) { };
	/// <summary>
	/// Delegate used when the shake camera command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in objects play shake camera (SceneCamera).
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.ShakeCamera"/>
	/// </summary>
	public UnityAction<ShakeCamera> OnShakeCameraExecuted = delegate(ShakeCamera camera) { };
	/// <summary>
	/// Delegate used when the show feedback command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the receiver feedback.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.ShowFeedback"/>
	/// </summary>
	public UnityAction<ShowFeedback> OnFeedbackExecuted = delegate(ShowFeedback feedback) { };
	/// <summary>
	/// Delegate used when the user input command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNInputUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.UserInput"/>
	/// </summary>
	public UnityAction<UserInput> OnUserInputExecuted = delegate(UserInput input) { };
	/// <summary>
	/// Delegate used when the set variable (float, integer, or boolean) command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.SetVariable"/>
	/// </summary>
	public UnityAction<SetVariable> OnSetVariable = delegate(SetVariable data) { };
	/// <summary>
	/// Delegate to send the command phone vibrate. This command locking the input for dialogue advancement when is played
	/// </summary>
	public UnityAction OnPhoneVibrate = delegate() { };

	public UnityAction<FullImageChoice> OnFullImageExecuted = delegate(FullImageChoice choice) { };

	
	public UnityAction<ImageChoice> OnImagePremiumSuccessed = delegate(ImageChoice data) { };
	
	public UnityAction<FullImageChoice> OnFullImagePremiumSuccessed = delegate(FullImageChoice data) { };

	
	public UnityAction<Choice> OnPremiumSuccessed = delegate(Choice data) { };

	
	public UnityAction<string, int> OnImagePremiumFailed = delegate(string msg, int errCode) { };
	
	public UnityAction<string, int> OnFullImagePremiumFailed = delegate(string msg, int errCode) { };
	
	public UnityAction<string, int> OnPremiumFailed = delegate(string msg, int errCode) { };

	/// <summary>
	/// Delegate used when the play BGM command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in static sound class.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.PlayBGM"/>
	/// </summary>
	public UnityAction<PlayBGM> OnPlayBGMExecuted = delegate(PlayBGM bgm) { };
	/// <summary>
	/// Delegate used when the play SFX command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in static sound class.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.PlaySFX"/>
	/// </summary>
	public UnityAction<PlaySFX> OnPlaySFXExecuted = delegate(PlaySFX sfx) { };
	/// <summary>
	/// Delegate used when the play ambience command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in static sound class.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.PlayAmbience"/>
	/// </summary>
	public UnityAction<PlayAmbience> OnPlayAmbience = delegate(PlayAmbience sound) { };
	/// <summary>
	/// Delegate used when the stop BGM command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in static sound class.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.StopBGM"/>
	/// </summary>
	public UnityAction<StopBGM> OnStopBGMExecuted = delegate(StopBGM stop) { };
	/// <summary>
	/// Delegate used when the stop ambience command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in static sound class.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.StopAmbience"/>
	/// </summary>
	public UnityAction<StopAmbience> OnStopAmbience = delegate(StopAmbience stop) { };

	/// <summary>
	/// Delegate used when the if command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.If"/>
	/// </summary>
	public UnityAction<If> OnIfExecuted = delegate(If ifCommand) { };
	/// <summary>
	/// Delegate used when the else command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.Else"/>
	/// </summary>
	public UnityAction<Else> OnElseExecuted = delegate(Else elseCommand) { };
	/// <summary>
	/// Delegate used when the end command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.End"/>
	/// </summary>
	public UnityAction<End> OnEndExecuted = delegate(End endCommand) { };

	/// <summary>
	/// Delegate used when the start chat command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.StartChat"/>
	/// </summary>
	public UnityAction<StartChat> OnStartChatExecuted = delegate(StartChat startChat) { };
	/// <summary>
	/// Delegate used when the end chat command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// </summary>
	public UnityAction OnEndChatExecuted = delegate() { };
	/// <summary>
	/// Delegate used when the say chat command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayChatUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.SayChat"/>
	/// </summary>
	public UnityAction<SayChat> OnSayChatExecuted = delegate(SayChat chat) { };
	/// <summary>
	/// Delegate used when the chat choice command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayChatUI"/>.
	/// </summary>
	public UnityAction<Choice> OnChatChoiceExecuted = delegate(Choice choice) { };

	/// <summary>
	/// Delegate used when the set avatar command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VisnovController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.SetAvatar"/>
	/// </summary>
	public UnityAction<SetAvatar> OnSetAvatarExecuted = delegate(SetAvatar avatar) { };

	/// <summary>
	/// Delegate used when the start video call command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.StartVideoCall"/>
	/// </summary>
	public UnityAction<StartVideoCall> OnStartVideoExecuted = delegate(StartVideoCall videoCall) { };
	/// <summary>
	/// Delegate used when the end video command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// </summary>
	public UnityAction<EndVideoCall> OnEndVideoExecuted = delegate(EndVideoCall videoEnd) { };
	/// <summary>
	/// Delegate used when the say video command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.SayVideoCall"/>
	/// </summary>
	public UnityAction<SayVideoCall> OnSayVideoExecuted = delegate(SayVideoCall sayVideo) { };
	/// <summary>
	/// Delegate used when the set phone background command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// </summary>
	public UnityAction<SetPhoneBG> OnSetPhoneBGExecuted = delegate(SetPhoneBG setBG) { };
	/// <summary>
	/// Delegate used when the set caller command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.SetVideoCaller"/>
	/// </summary>
	public UnityAction<SetVideoCaller> OnSetVidCallerExecuted = delegate(SetVideoCaller vidCaller) { };
	/// <summary>
	/// Delegate used when the video call choice command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayVideoUI"/>.
	/// </summary>
	public UnityAction<Choice> OnVideoChoiceExecuted = delegate(Choice choice) { };
	/// <summary>
	/// Delegate to execute the show caller command. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="CallerOutfit"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.ShowCaller"/>
	/// </summary>
	public UnityAction<ShowCaller> OnShowCallerExecuted = delegate(ShowCaller showCall) { };
	/// <summary>
	/// Delegate used when the fade video command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in the <see cref="VNSayUI"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.FadeVideoCall"/>
	/// </summary>
	public UnityAction<FadeVideoCall> OnFadeVideoExecuted = delegate(FadeVideoCall fadeCall) { };

	/// <summary>
	/// Delegate used when the wait command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="WaitCommand"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.Wait"/>
	/// </summary>
	public UnityAction<Wait> OnWaitExecuted = delegate(Wait wait) { };

	/// <summary>
	/// Delegate used when the play VFX command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="VFXController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.PlayVFX"/>
	/// </summary>
	public UnityAction<PlayVFX> OnPlayVFX = delegate(PlayVFX vfx) { };
	/// <summary>
	/// Delegate used when the stop VFX command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="VFXController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.StopVFX"/>
	/// </summary>
	public UnityAction<StopVFX> OnStopVFX = delegate(StopVFX stop) { };

	/// <summary>
	/// Delegate used when the play event VFX command has been executed by the controller. The delegate is sent by <see cref="VisnovController"/> and received in <see cref="VFXController"/>.
	/// The data passed through the delegate has been explained in <see cref="PELROVIO.PlayEventVFX"/>
	/// </summary>
	public UnityAction<PlayEventVFX> OnPlayEventVFX = delegate(PlayEventVFX vfx) { };

	private static VisnovController _instance;
	public static VisnovController Instance { get { return _instance; } }

	public Flowchart Flowchart;

	private bool _hasConnectEvent;
	private bool _fastForwarded;

	private bool _clickContinue;
	private bool _clickBackFinished = true;
	private bool _skip;
	private int _targetFastForward = -1;
	private string _targetBlockSkip = string.Empty;

	private Choice _choiceData;
	private ImageChoice _imageChoiceData;
	private FullImageChoice _fullChoiceData;

	private string _currChapter;

	public bool FastForwarded { get { return _fastForwarded; } }

	/// <summary>
	/// One instance per scene. A second copy removes only this component, not its GameObject.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
			_instance = this;
		else
		{
			Destroy(this);
			return;
		}
	}

	private void OnDestroy()
	{
		// Clears the static reference only if it still points at this object, so a destroyed
		// duplicate does not wipe the live one.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	// Use this for initialization
	void Start()
	{
		if(MemoryManager.Instance != null)
			MemoryManager.Instance.UnloadUnusedAssets();

		// Marks the book as bookmarked before the flowchart is built.
		VisnovSaveManager.BookmarkData.IsBookmarked = true;
		
		PrepareFlowchart(null, null);
	}

	private void OnApplicationPause(bool pause)
	{
		// The bookmark is queued when the app goes to the background and the queue is sent on
		// resume. This way progress is kept even if the app is then killed.
		if (pause)
		{
            BatchManager.AddBatch(VisnovSaveManager.BookmarkData);
		}
		else
		{
            BatchManager.ProcessBatch(SuccessSaveBatch, FailedSaveBatch);
		}
	}

	private void OnApplicationQuit()
	{
        // Only queued here; nothing is sent on quit.
        BatchManager.AddBatch(VisnovSaveManager.BookmarkData);
	}

    private void SuccessSaveBatch()
    {
    }

    private void FailedSaveBatch(int errorCode, string msg)
    {
    }

	private void NextChapter()
	{
		// Guards against repeated Continue taps while a save is in flight. Only FailNextChapter
		// clears it again, because success leaves the scene.
		if (!_clickContinue)
		{
			_clickContinue = true;
			// The question pop-up is shown only when the chapter has questions; agreeing, skipping
			// or answering all lead back to ContinueChapter.
			if(AssetsManager.Chapter.HasQuestion && AssetsManager.Chapter.Questions != null)
			{
				EndChapterViewer.Instance.DisableNotif();
				QuestionPopUpViewer.Instance.ActivateNotif();
			}
			else
			{
				ContinueChapter();
			}
		}
	}

	private void ContinueChapter()
	{
		VisnovSaveManager.BookmarkData.ReplaceOriginal();
		_currChapter = VisnovSaveManager.BookmarkData.LastChapter;
		// Locates the finished chapter in the book's chapter list. If the id is not found, the
		// loop leaves index at the last position, so after the increment it equals Count and the
		// book is treated as finished. For example, 5 chapters and the current one at position 2:
		// index becomes 3, chapter 3 is loaded next, and FINISHED_CHAPTER is 3.
		int index = 0;
		for (int i = 0; i < AssetsManager.Book.ChapterList.Count; i++)
		{
			index = i;
			if (_currChapter == AssetsManager.Book.ChapterList[i].Id)
			{
				break;
			}
		}
		index++;
		StaticData.FINISHED_CHAPTER = index;
		// Read before the else-branch below sets it, so finishing the final chapter for the first
		// time still saves to the server. Only a chapter already marked as ended goes straight
		// home.
		bool isLast = VisnovSaveManager.BookmarkData.LatestChapterEnded;
		if (index < AssetsManager.Book.ChapterList.Count)
		{
			// Moving to a new chapter resets the unlock flag and clears this chapter's log and
			// state so they do not carry over.
			VisnovSaveManager.SetChapter(AssetsManager.Book.ChapterList[index].Id);
			VisnovSaveManager.BookmarkData.IsUnlocked = false;
			VisnovSaveManager.LogData.ClearLog();
			VisnovSaveManager.StateData.ClearAll();
		}
		else
		{
			VisnovSaveManager.BookmarkData.LatestChapterEnded = true;
		}
		HomeDataManager.UpdateBookmarkData(VisnovSaveManager.BookmarkData);
		if (!isLast)
		{
			// Retry from the error screen re-sends the same bookmark save with the same callbacks.
			ErrorViewer.Instance.OnRetryClicked = SendBookmark;
			VisnovSaveManager.SaveBookmarkToServer(SuccessNextChapter, FailNextChapter, true);
		}
		else
		{
			SceneLoader.Instance.GoToHome();
		}
	}

	private void SendBookmark()
	{
		VisnovSaveManager.SaveBookmarkToServer(SuccessNextChapter, FailNextChapter, true);
	}

	private void SuccessNextChapter(JObject jsonObject)
	{
		PlayerDataManager.LoadGem();

		MyAnalytics.SendFirstTime(TrackerEventType.EndChapter.ToString(), AssetsManager.Chapter.Id);
		MyAnalytics.SendEndChapter(AssetsManager.Book.Id, AssetsManager.Chapter.Id);
		TopazAnalytics.SendFinishChapter(AssetsManager.Book.Id, AssetsManager.Book.AuthorId, AssetsManager.Chapter.Id, AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id));

		OnSendChapterFinish();

		// A positive "add" marks a reward for the home screen. The cast throws if the key is
		// missing, so the response must always carry "add". "addQuestion" is optional.
		if((int)jsonObject["add"] > 0)
		{
			StaticData.GET_REWARD = true;
			StaticData.CHAPTER_REWARD = (int)jsonObject["add"];
			StaticData.FINISHED_BOOK_TITLE = AssetsManager.Book.Title;

			if(jsonObject["addQuestion"] != null)
				StaticData.QUESTION_REWARD = (int)jsonObject["addQuestion"];
		}

		if(jsonObject["complete_quest"] != null)
		{
			JArray questIds =  JArray.Parse( jsonObject["complete_quest"].ToString());
			
			if(questIds != null || questIds.Count > 0)
			for(int i=0; i<questIds.Count; ++i)
			{
				PELROVIO.QuestData quest = HomeDataManager.GetQuest((string)questIds[i]);
				MyAnalytics.SendCompleteQuest(quest.QFilter.By, quest.QFilter.Obj == null ? "none" : quest.QFilter.Obj);
				TopazAnalytics.SendCompleteQuest(quest.QFilter.By, quest.QFilter.Obj == null ? "none" : quest.QFilter.Obj);
			}	
		}

		HomeDataManager.UpdateBookmarkData(VisnovSaveManager.BookmarkData);
		
		// Home is loaded after the interstitial whether it succeeds or fails.
		MyAds.ShowInterstitial(SuccessForceAds, FailedForceAds);
	}

	private void SuccessForceAds(bool isClicked)
	{
		SceneLoader.Instance.GoToHome();
	}

	private void FailedForceAds()
	{
		SceneLoader.Instance.GoToHome();
	}

	/// <summary>
	/// Re-enables Continue so the reader can try again after the error.
	/// </summary>
	private void FailNextChapter(int errorCode, string msg)
	{
		_clickContinue = false;
		ErrorViewer.Instance.SetError(msg, errorCode);
		ErrorViewer.Instance.ActivateMenu();
	}

	private void RestartChapter()
	{
		// Retry calls this method again, so each retry re-registers itself.
		ErrorViewer.Instance.OnRetryClicked = RestartChapter;
		APIConnector.Instance.API.ResetChapter(StaticData.PLAYER_ID, AssetsManager.Book.Id, SuccessRestart, FailedRestart);
	}

	private void SuccessRestart(JObject jsonObject)
	{
		// Tells the loading scene to clear the log for the reset chapter.
		StaticData.IS_CLEAR_LOG = true;

		MyAnalytics.SendRestartChapter(AssetsManager.Book.Id, (AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id) + 1).ToString(), AssetsManager.Chapter.Id);
		SceneLoader.Instance.GoToLoading();
	}

	private void FailedRestart(int errorCode, string msg)
	{
		UnityEngine.Debug.Log(errorCode + " : " + msg);

		if (ErrorViewer.Instance)
		{
			ErrorViewer.Instance.OnRetryClicked = RestartChapter;
			ErrorViewer.Instance.SetError(msg, errorCode);
			ErrorViewer.Instance.ActivateMenu();
			ErrorViewer.Instance.EnableBackButton();
		}
	}

	private void GoHome()
	{
		// Blocks repeated Home/Back taps until the save callback has run. Both callbacks reset the
		// flag and leave for home.
		if (_clickBackFinished)
		{
			OnBack();
			AudioManager.Instance.StopAll();
			_clickBackFinished = false;
			HomeDataManager.UpdateBookmarkData(VisnovSaveManager.BookmarkData);
			VisnovSaveManager.SaveBookmarkToServer(SuccessHome, FailedHome, false);
		}
	}

	private void SuccessHome(JObject jsonObject)
	{
		UnityEngine.Debug.Log("Success save bookmark");
		_clickBackFinished = true;
		SceneLoader.Instance.GoToHome();
	}

	/// <summary>
	/// A failed save is queued in the batch so the bookmark can be sent later; the reader still
	/// goes home.
	/// </summary>
	private void FailedHome(int errorCode, string msg)
	{
		UnityEngine.Debug.Log(errorCode + " : " + msg);
        BatchManager.AddBatch(VisnovSaveManager.BookmarkData);
		
		_clickBackFinished = true;
		SceneLoader.Instance.GoToHome();
	}

	/// <summary>
	/// Prepare the flowchart
	/// </summary>
	public void PrepareFlowchart(Book book = null, Chapter chapter = null)
	{
		// Order matters. The flowchart must exist before listeners are hooked, and saved state is
		// restored last so its commands reach connected listeners.
		VisnovSaveManager.BookmarkData.IsBookmarked = true;
		HomeDataManager.UpdateBookmarkData(VisnovSaveManager.BookmarkData);
		Flowchart.CreateFlowchart(AssetsManager.Chapter);
		this.SetInitialEvent();
		this.ConnectEventDelegate();
		
		StateLoader.Instance.LoadState(VisnovSaveManager.StateData, true);
	}

	/// <summary>
	/// Sets the delegate to the initial event.
	/// </summary>
	public void SetInitialEvent()
	{
		// These subscriptions use +=, and nothing here removes them. Each extra call makes every
		// handler run one more time, so this should be called once per controller.
		this.OnSetVariable += SetVariable;
		this.OnPhoneVibrate += VibratePhone;
		this.OnSayVideoExecuted += SetCallerExpression;
		this.OnChapterEnded += EndChapterViewer.Instance.ActivateNotif;
		EndChapterViewer.Instance.OnContinueClicked += NextChapter;
		EndChapterViewer.Instance.OnRestartClicked += RestartChapter;
		VNMenuViewer.Instance.OnHomeClicked += GoHome;
		EngineUIManager.Instance.OnBackClicked += GoHome;
		QuestionPopUpViewer.Instance.OnAgreeClicked += AgreeQuestion;
		QuestionPopUpViewer.Instance.OnSkipClicked += SkipQuestion;
		QuestionUIListener.Instance.OnAllAnswered += SendQuestAnswer;
		ChoiceUIListener.Instance.OnChoiceChosen += ChooseChoice;
		ImageChoiceListener.Instance.OnChoiceChosen += ChooseImageChoice;
		FullImageChoiceListener.Instance.OnPremiumChosen += ChooseFullImage;

		LogListener.Instance.SetUpDelegate();
		ChoiceUIListener.Instance.SetUpDelegate();
		VideoUIListener.Instance.SetUpDelegate();
		EndVideoListener.Instance.SetUpDelegate();
		SetVideoCallerListener.Instance.SetUpDelegate();
		ImageChoiceListener.Instance.SetUpDelegate();
		UserInputListener.Instance.SetUpDelegate();
		FullImageChoiceListener.Instance.SetUpDelegate();
		QuestionUIListener.Instance.SetUpDelegate();
	}

	/// <summary>
	/// Connecting all the visual novel UI delegate.
	/// </summary>
	public void ConnectEventDelegate()
	{
		// Connect and disconnect are paired through _hasConnectEvent, so repeated calls do not
		// double-subscribe the normal listeners.
		if (_hasConnectEvent)
			return;

		SayUIListener.Instance.SetUpDelegate();
		BGUIListener.Instance.SetUpDelegate();
		ChoiceDescViewer.Instance.SetUpDelegate();
		ChatUIListener.Instance.SetUpDelegate();
		EndChatListener.Instance.SetUpDelegate();
		SayChatUIListener.Instance.SetUpDelegate();
		SayVideoUIListener.Instance.SetUpDelegate();
		CameraUIListener.Instance.SetUpDelegate();
		HideAllBoxListener.Instance.SetUpDelegate();
		PlaySoundListener.Instance.SetUpDelegate();
		FeedbackListener.Instance.SetUpDelegate();
		ShowCallerListener.Instance.SetUpDelegate();
		FadeCallListener.Instance.SetUpDelegate();
		WaitListener.Instance.SetUpDelegate();
		PlayVFXListener.Instance.SetUpDelegate();

		_hasConnectEvent = true;
	}

	/// <summary>
	/// Disconnecting all the visual novel UI delegate.
	/// </summary>
	public void DisconnectEventDelegate()
	{
		if (!_hasConnectEvent)
			return;

		SayUIListener.Instance.UnsetDelegate();
		BGUIListener.Instance.UnsetDelegate();
		ChoiceDescViewer.Instance.UnsetDelegate();
		ChatUIListener.Instance.UnsetDelegate();
		EndChatListener.Instance.UnsetDelegate();
		SayChatUIListener.Instance.UnsetDelegate();
		SayVideoUIListener.Instance.UnsetDelegate();
		CameraUIListener.Instance.UnsetDelegate();
		HideAllBoxListener.Instance.UnsetDelegate();
		PlaySoundListener.Instance.UnsetDelegate();
		FeedbackListener.Instance.UnsetDelegate();
		ShowCallerListener.Instance.UnsetDelegate();
		FadeCallListener.Instance.UnsetDelegate();
		WaitListener.Instance.UnsetDelegate();
		PlayVFXListener.Instance.UnsetDelegate();

		_hasConnectEvent = false;
	}

	/// <summary>
	/// Connecting all the delegate on the skip mode.
	/// </summary>
	private void ConnectSkipEvent()
	{
		// Works only while the normal listeners are disconnected. StartSkip therefore disconnects
		// them first.
		if (_hasConnectEvent)
			return;

		SayUIListener.Instance.SetSkipEvent();
		BGUIListener.Instance.SetSkipEvent();
		ChoiceDescViewer.Instance.SetSkipEvent();
		ChatUIListener.Instance.SetSkipEvent();
		EndChatListener.Instance.SetSkipEvent();
		SayChatUIListener.Instance.SetSkipEvent();
		SayVideoUIListener.Instance.SetSkipEvent();
		CameraUIListener.Instance.SetSkipEvent();
		HideAllBoxListener.Instance.SetSkipEvent();
		PlaySoundListener.Instance.SetSkipEvent();
		FeedbackListener.Instance.SetSkipEvent();
		ShowCallerListener.Instance.SetSkipEvent();
		FadeCallListener.Instance.SetSkipEvent();
		WaitListener.Instance.SetSkipEvent();
		PlayVFXListener.Instance.SetSkipEvent();
	}

	/// <summary>
	/// Disconnecting all the delegate on the skip mode.
	/// </summary>
	private void DisconnectSkipEvent()
	{
		if (_hasConnectEvent)
			return;

		SayUIListener.Instance.UnsetSkipEvent();
		BGUIListener.Instance.UnsetSkipEvent();
		ChoiceDescViewer.Instance.UnsetSkipEvent();
		ChatUIListener.Instance.UnsetSkipEvent();
		EndChatListener.Instance.UnsetSkipEvent();
		SayChatUIListener.Instance.UnsetSkipEvent();
		SayVideoUIListener.Instance.UnskipEvent();
		CameraUIListener.Instance.UnsetSkipEvent();
		HideAllBoxListener.Instance.UnsetSkipEvent();
		PlaySoundListener.Instance.UnsetSkipEvent();
		FeedbackListener.Instance.UnsetSkipEvent();
		ShowCallerListener.Instance.UnsetSkipEvent();
		FadeCallListener.Instance.UnsetSkipEvent();
		WaitListener.Instance.UnsetSkipEvent();
		PlayVFXListener.Instance.UnsetSkipEvent();
	}

	/// <summary>
	/// Plays the command by the index.
	/// </summary>
	/// <param name="localIndex">Local index in the active command.</param>
	private void PlayCommand(int localIndex)
	{
		// PrevCommand is kept because PlayFromLocalIndex tests it when a jump runs past the end of
		// the block.
		Flowchart.PrevCommand = Flowchart.CurrCommand;
		Flowchart.CurrCommand = Flowchart.ActiveCommands[localIndex];

		// Skip stops before the target block's first command runs, so that command is played with
		// the normal listeners.
		if(_skip && Flowchart.CurrCommand.BlockName == _targetBlockSkip)
		{
			StopSkip();
			_targetBlockSkip = string.Empty;
		}

		this.DoCommand();
	}

	/// <summary>
	/// Plays the command by the index.
	/// </summary>
	/// <param name="localIndex">Local index in the active command.</param>
	public void PlayFromLocalIndex(int localIndex)
	{
		// An index past the end ends the chapter only if the last command played was flagged as
		// the chapter end. Otherwise playback just stops.
		if (localIndex >= Flowchart.ActiveCommands.Count)
		{
			if (Flowchart.PrevCommand != null && Flowchart.PrevCommand.IsEndChapter)
			{
				AudioManager.Instance.StopAll();
				OnChapterEnded();
			}
			return;
		}

		Flowchart.CurrentLocalIndex = localIndex;

		PlayCommand(Flowchart.CurrentLocalIndex);
	}

	/// <summary>
	/// Plays the next command.
	/// </summary>
	public void PlayNextCommand()
	{
		// Reaching the end of a block without the end-chapter flag stops playback silently.
		if ((Flowchart.CurrentLocalIndex + 1) >= Flowchart.ActiveCommands.Count)
		{
			if (Flowchart.CurrCommand != null && Flowchart.CurrCommand.IsEndChapter)
			{
				AudioManager.Instance.StopAll();
				OnChapterEnded();
			}
			return;
		}
		Flowchart.CurrentLocalIndex++;

		if (_fastForwarded) {
			// Compared against the command just finished, before CurrCommand moves on, so fast
			// forward stops after the target command has played.
			if (Flowchart.CurrCommand.Index == _targetFastForward) {
				_targetFastForward = -1;
				StopFastForward();
			}
			
		}
		
		PlayCommand(Flowchart.CurrentLocalIndex);
	}

	/// <summary>
	/// Plays the block with the name.
	/// </summary>
	/// <param name="blockName">Block name (route).</param>
	public void PlayBlock(string blockName)
	{
		// The block name must exist in BlockList; a Jump to an unknown route is not checked here.
		Flowchart.ActiveCommands = Flowchart.BlockList[blockName].CommandList;
		Flowchart.CurrentLocalIndex = 0;

		if (Flowchart.ActiveCommands != null && Flowchart.ActiveCommands.Count > 0)
		{
			PlayCommand(Flowchart.CurrentLocalIndex);
		}
		else { UnityEngine.Debug.Log("Route: " + blockName + " does not have any commands"); }
	}

	/// <summary>
	/// Starts playing from first block
	/// </summary>
	public void PlayStart()
	{
		MyAnalytics.SendFirstTime(TrackerEventType.StartChapter.ToString(), AssetsManager.Chapter.Id);
		MyAnalytics.SendStartChapter(AssetsManager.Book.Id, AssetsManager.Chapter.Id);

		// Stores the first time this chapter was started, in UTC. Later starts keep the first
		// value.
		string strStart = LocalStorageRepository.GetString("start_" + AssetsManager.Chapter.Id, string.Empty);
		if(string.IsNullOrEmpty(strStart))
			LocalStorageRepository.SetString("start_" + AssetsManager.Chapter.Id, DateTime.UtcNow.ToString("s"));

		// Starting the chapter clears the ended flag that ContinueChapter reads.
		VisnovSaveManager.BookmarkData.LatestChapterEnded = false;

		PlayBlock(Flowchart.FirstBlock);
	}

	/// <summary>
	/// Jumps to block with the local index in certain command.
	/// </summary>
	/// <param name="block">Target block.</param>
	/// <param name="localIndex">Target local index in certain command.</param>
	public void JumpTo(Block block, int localIndex)
	{
		// No bounds check here; localIndex must be valid for block.CommandList.
		Flowchart.ActiveCommands = block.CommandList;
		Flowchart.CurrentLocalIndex = localIndex;
		PlayCommand(Flowchart.CurrentLocalIndex);
	}

	/// <summary>
	/// Fast forward the dialogue advancement.
	/// </summary>
	[ContextMenu("FastForward")]
	public void StartFastForward()
	{
		// Fast forward and skip are mutually exclusive; whichever is active blocks the other.
		if (_skip)
			return;

		_fastForwarded = true;
		OnFastForwarded(true);
	}

	/// <summary>
	/// Stops the fast forward.
	/// </summary>
	[ContextMenu("Stop Fast Forward")]
	public void StopFastForward()
	{
		OnFastForwarded(false);
		_fastForwarded = false;
	}

	/// <summary>
	/// Fast forward until reflects the target index.
	/// </summary>
	/// <param name="index">Index target.</param>
	public void FastForwardUntil(int index)
	{
		if (_skip)
			return;
		
		// FastForwardUntil compares against Command.Index, not the local index within the active
		// block.
		_targetFastForward = index;
		StartFastForward();
	}

	/// <summary>
	/// Skip the visual novel dialogue advancement
	/// </summary>
	[ContextMenu("Start Skip")]
	public void StartSkip()
	{
		if (_fastForwarded)
			return;

		// Must disconnect first. While normal listeners are connected, ConnectSkipEvent returns
		// without doing anything.
		DisconnectEventDelegate();
		ConnectSkipEvent();
		_skip = true;
		OnSkip(true);
	}

	/// <summary>
	/// Stop skip the visual novel.
	/// </summary>
	[ContextMenu("Stop Skip")]
	public void StopSkip()
	{
		// Normal listeners come back, then the bookmark state is reloaded so the screen shows
		// everything changed during the skip.
		_skip = false;
		OnSkip(false);
		DisconnectSkipEvent();
		ConnectEventDelegate();
		StateLoader.Instance.LoadState(VisnovSaveManager.BookmarkData.StateData, false);
	}

	public void SkipTo(string blockName)
	{
		_targetBlockSkip = blockName;
		StartSkip();
	}

	/// <summary>
	/// Do the command delegate.
	/// </summary>
	public void DoCommand()
	{
		// Only some command types record SetLastIndex. These are the points a reader can resume
		// from. Commands that do not advance here rely on their listener or handler to call
		// PlayNextCommand.
		switch (Flowchart.CurrCommand.Type)
		{
			case "Say":

				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnSayExecuted((Say)Flowchart.CurrCommand);
				break;
			case "ChangeBG":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				ChangeBG changeBG = (ChangeBG)Flowchart.CurrCommand;
				VisnovSaveManager.SetBG(changeBG.BackgroundId);
				if (changeBG.IsCG)
				{
					// CG backgrounds are also saved to the reader's collection.
					VisnovSaveManager.SaveCG(changeBG.BackgroundId);
				}
				OnChangeBGExecuted(changeBG);
				break;
			case "Choice": // premium choice
				OnChoiceExecuted((Choice)Flowchart.CurrCommand);
				break;
			case "ChatChoice": // premium choice
				OnChatChoiceExecuted((Choice)Flowchart.CurrCommand);
				break;
			case "ChoiceDesc":
				OnChoiceDescExecuted((ChoiceDesc)Flowchart.CurrCommand);
				break;
			case "ChoiceVideo":
				OnVideoChoiceExecuted((Choice)Flowchart.CurrCommand);
				break;
			case "If":
				If ifCommand = (If)Flowchart.CurrCommand;
				CompareVariable(ifCommand);
				OnIfExecuted(ifCommand);
				break;
			case "Else":
				Else elseCommand = (Else)Flowchart.CurrCommand;
				CompareElse(elseCommand);
				OnElseExecuted(elseCommand);
				break;
			case "End":
				End endCommand = (End)Flowchart.CurrCommand;
				// End advances at once and notifies listeners afterwards.
				PlayNextCommand();
				OnEndExecuted(endCommand);
				break;
			case "StartChat":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetChatMode(true);
				VisnovSaveManager.SetStartChat((StartChat) Flowchart.CurrCommand);
				OnStartChatExecuted((StartChat) Flowchart.CurrCommand);
				break;
			case "EndChat":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetChatMode(false);
				OnEndChatExecuted();
				break;
			case "SayChat":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnSayChatExecuted((SayChat)Flowchart.CurrCommand);
				break;
			case "SetAvatar":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnSetAvatarExecuted((SetAvatar)Flowchart.CurrCommand);
				SetAvatar((SetAvatar) Flowchart.CurrCommand);
				break;
			case "StartVideoCall":
				OnStartVideoExecuted((StartVideoCall)Flowchart.CurrCommand);
				break;
			case "EndVideoCall":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetVideoMode(false);
				OnEndVideoExecuted((EndVideoCall)Flowchart.CurrCommand);
				break;
			case "SayVideoCall":
				// Video mode is saved before the index, so resuming at this line restores the call
				// screen.
				VisnovSaveManager.SetVideoMode(true);
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnSayVideoExecuted((SayVideoCall)Flowchart.CurrCommand);
				break;
			case "SetPhoneBG":
				SetPhoneBG phoneBG = (SetPhoneBG)Flowchart.CurrCommand;
				VisnovSaveManager.SetPhoneBG(phoneBG.BackgroundId);
				OnSetPhoneBGExecuted(phoneBG);
				break;
			case "SetVideoCaller":
				SetCaller((SetVideoCaller)Flowchart.CurrCommand);
				break;
			case "Fade":
				OnFadeExecuted((Fade)Flowchart.CurrCommand);
				break;
			case "HideAllBox":
				OnHideBoxesExecuted();
				break;
			case "ImageChoice": // premium image choice
				OnImageChoiceExecuted((ImageChoice)Flowchart.CurrCommand);
				break;
			case "Jump":
				Jump jump = (Jump)Flowchart.CurrCommand;
				// Jump replaces the active command list and starts the target block at local index
				// 0.
				PlayBlock(jump.TargetRoute);
				break;
			case "MoveBG":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				MoveBG move = (MoveBG) Flowchart.CurrCommand;
				VisnovSaveManager.SetBGPosition(move.To);
				OnMoveBGExecuted(move);
				break;
			case "PlayBGM":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetBGM((PlayBGM)Flowchart.CurrCommand);
				OnPlayBGMExecuted((PlayBGM)Flowchart.CurrCommand);
				break;
			case "PlaySFX":
				OnPlaySFXExecuted((PlaySFX)Flowchart.CurrCommand);
				break;
			case "SetCharacter":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				SetCharacter((SetCharacter) Flowchart.CurrCommand);
				break;
			case "SetVariable":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnSetVariable((SetVariable)Flowchart.CurrCommand);
				break;
			case "ShakeCamera":
				OnShakeCameraExecuted((ShakeCamera)Flowchart.CurrCommand);
				break;
			case "ShowFeedback":
				OnFeedbackExecuted((ShowFeedback)Flowchart.CurrCommand);
				break;
			case "UserInput":
				OnUserInputExecuted((UserInput)Flowchart.CurrCommand);
				break;
			case "VibratePhone":
				OnPhoneVibrate();
				break;
			case "ShowCaller":
				VisnovSaveManager.SetShowCaller((ShowCaller)Flowchart.CurrCommand);
				OnShowCallerExecuted((ShowCaller) Flowchart.CurrCommand);
				break;
			case "FadeVideoCall":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				OnFadeVideoExecuted((FadeVideoCall)Flowchart.CurrCommand);
				break;
			case "FullImageChoice": // premium full image choice
				OnFullImageExecuted((FullImageChoice) Flowchart.CurrCommand);
				break;
			case "StopBGM":
				VisnovSaveManager.StopBGM();
				OnStopBGMExecuted((StopBGM)Flowchart.CurrCommand);
				break;
			case "Wait":
				OnWaitExecuted((Wait) Flowchart.CurrCommand);
				break;
			case "PlayAmbience":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetAmbience((PlayAmbience) Flowchart.CurrCommand);
				OnPlayAmbience((PlayAmbience) Flowchart.CurrCommand);
				break;
			case "StopAmbience":
				VisnovSaveManager.StopAmbience();
				OnStopAmbience((StopAmbience)Flowchart.CurrCommand);
				break;
			case "PlayVFX":
				VisnovSaveManager.SetLastIndex(AssetsManager.Chapter.Id, Flowchart.CurrCommand.BlockName, Flowchart.CurrCommand.Index);
				VisnovSaveManager.SetVFX((PlayVFX) Flowchart.CurrCommand);
				OnPlayVFX((PlayVFX) Flowchart.CurrCommand);
				break;
			case "StopVFX":
				VisnovSaveManager.StopVFX();
				OnStopVFX((StopVFX)Flowchart.CurrCommand);
				break;
			case "PlayEventVFX":
				OnPlayEventVFX((PlayEventVFX) Flowchart.CurrCommand);
				break;
		}
	}

	public void SubmitVariable(Variable var)
	{
		VisnovSaveManager.SaveVariable(var);
	}

	/// <summary>
	/// Compares the variable for user input scene or setvariable scene.
	/// </summary>
	/// <param name="data">Set variable data.</param>
	private void SetVariable(SetVariable data)
	{
		VisnovSaveManager.SetVariable(data);

		// SetVariable and VibratePhone advance right after acting, so they never wait for input.
		PlayNextCommand();
	}

	private void VibratePhone()
	{
		Handheld.Vibrate();
		PlayNextCommand();
	}

	/// <summary>
	/// Compares the variable.
	/// </summary>
	/// <param name="ifCommand">If data.</param>
	private void CompareVariable(If ifCommand)
	{
		Variable rootVariable = VisnovSaveManager.BookmarkData.GetVariable(ifCommand.VariableName);

		// A variable that was never set counts as a false comparison rather than an error.
		if (rootVariable == null)
		{
			OnComparisonFalse(ifCommand);
			return;
		}

		// When the If compares against another variable, that variable's current value and type
		// are written into the If command itself. They replace its literal and stay on the command
		// for later runs of it.
		if (ifCommand.VarComparisonName != null)
		{
			Variable variableComparison = VisnovSaveManager.BookmarkData.GetVariable(ifCommand.VarComparisonName);
			if (variableComparison == null)
			{
				OnComparisonFalse(ifCommand);
				return;
			}

			// Only String, Int and Boolean are copied; any other type keeps the If's own VarType
			// and value.
			if (variableComparison.Type == VarType.String)
			{
				ifCommand.VarType = VarType.String;
				ifCommand.StringValue = variableComparison.StringValue;
			}
			else if (variableComparison.Type == VarType.Int)
			{
				ifCommand.VarType = VarType.Int;
				ifCommand.IntValue = variableComparison.IntValue;
			}
			else if (variableComparison.Type == VarType.Boolean)
			{
				ifCommand.VarType = VarType.Boolean;
				ifCommand.BoolValue = variableComparison.BoolValue;
			}
		}

		// An operator not listed for the type, such as GreaterThan on strings, leaves isTrue false
		// and takes the false branch.
		bool isTrue = false;
		if (ifCommand.VarType == VarType.String)
		{
			switch (ifCommand.OperatorType)
			{
				case CompareOperator.Equals:
					// String comparisons ignore case: "Yes" equals "yes".
					isTrue = rootVariable.StringValue.ToLower() == ifCommand.StringValue.ToLower();
					break;

				case CompareOperator.NotEquals:
					isTrue = rootVariable.StringValue.ToLower() != ifCommand.StringValue.ToLower();
					break;
			}
		}
		else if (ifCommand.VarType == VarType.Int)
		{
			switch (ifCommand.OperatorType)
			{
				case CompareOperator.Equals:
					isTrue = rootVariable.IntValue == ifCommand.IntValue;
					break;

				case CompareOperator.NotEquals:
					isTrue = rootVariable.IntValue != ifCommand.IntValue;
					break;

				case CompareOperator.GreaterThan:
					isTrue = rootVariable.IntValue > ifCommand.IntValue;
					break;

				case CompareOperator.GreaterThanOrEquals:
					isTrue = rootVariable.IntValue >= ifCommand.IntValue;
					break;

				case CompareOperator.LessThan:
					isTrue = rootVariable.IntValue < ifCommand.IntValue;
					break;

				case CompareOperator.LessThanOrEquals:
					isTrue = rootVariable.IntValue <= ifCommand.IntValue;
					break;
			}
		}
		else if (ifCommand.VarType == VarType.Boolean)
		{
			switch (ifCommand.OperatorType)
			{
				case CompareOperator.Equals:
					isTrue = rootVariable.BoolValue == ifCommand.BoolValue;
					break;

				case CompareOperator.NotEquals:
					isTrue = rootVariable.BoolValue != ifCommand.BoolValue;
					break;
			}
		}

		// A true If just advances into the next command, which is the first command of its body.
		if (isTrue)
		{
			PlayNextCommand();
		}
		else
		{
			OnComparisonFalse(ifCommand);
		}
	}

	/// <summary>
	/// Compares the else statement / command.
	/// </summary>
	/// <param name="oriElse">Else data</param>
	private void CompareElse(Else oriElse)
	{
		// Finds where execution resumes after this Else. It scans forward for the next Else or End
		// at the same indent level as this Else, skipping nested ones, and jumps to the command
		// right after it. For example, Else at local 4 (indent 0), End at 6 (indent 1), End at 9
		// (indent 0): execution resumes at 10.
		int endifLocalIndex = -1;
		for (int i = Flowchart.CurrentLocalIndex + 1; i < Flowchart.ActiveCommands.Count; i++)
		{
			if (Flowchart.ActiveCommands[i].GetType() == typeof(Else) || Flowchart.ActiveCommands[i].GetType() == typeof(End))
			{
				if (Flowchart.ActiveCommands[i].GetType() == typeof(Else))
				{
					Else currElse = Flowchart.ActiveCommands[i] as Else;
					if (currElse.IndentLevel != oriElse.IndentLevel)
						continue;
				}
				else
				{
					End currEnd = Flowchart.ActiveCommands[i] as End;
					if (currEnd.IndentLevel != oriElse.IndentLevel)
						continue;
				}

				// If the matching Else/End is the last command of the block, it is played itself,
				// so its end-chapter flag still ends the chapter.
				endifLocalIndex = (i + 1) < Flowchart.ActiveCommands.Count ? i + 1 : i;

				break;
			}
		}

		// The scan starts at CurrentLocalIndex + 1, so any match gives at least 2 here. Only the
		// "not found" value of -1 fails this test.
		if (endifLocalIndex > 0)
		{
			PlayFromLocalIndex(endifLocalIndex);
		}
		else
		{
			UnityEngine.Debug.Log("No else or end command found");
		}
	}

	private void OnComparisonFalse(If ifCommand)
	{
		// Used for a false If. Execution continues after the first Else or End at the If's own
		// indent level, so a false If enters its Else branch and a false If without an Else
		// resumes after End. For example, If at 2 (indent 0), Else at 5 (indent 0): execution
		// resumes at 6.
		int endifLocalIndex = -1;
		for (int i = Flowchart.CurrentLocalIndex + 1; i < Flowchart.ActiveCommands.Count; i++)
		{
			if (Flowchart.ActiveCommands[i].GetType() == typeof(Else) || Flowchart.ActiveCommands[i].GetType() == typeof(End))
			{
				if (Flowchart.ActiveCommands[i].GetType() == typeof(Else))
				{
					Else currElse = Flowchart.ActiveCommands[i] as Else;
					if (currElse.IndentLevel != ifCommand.IndentLevel)
						continue;
				}
				else
				{
					End currEnd = Flowchart.ActiveCommands[i] as End;
					if (currEnd.IndentLevel != ifCommand.IndentLevel)
						continue;
				}

				// A match on the last command is played itself, so its end-chapter flag still
				// ends the chapter.
				endifLocalIndex = (i + 1) < Flowchart.ActiveCommands.Count ? i + 1 : i;

				break;
			}
		}

		if (endifLocalIndex > 0)
			PlayFromLocalIndex(endifLocalIndex);
		else
		{
			UnityEngine.Debug.Log("No else or end command found");
		}
	}

	/// <summary>
	/// Sets the avatar.
	/// </summary>
	/// <param name="avatar">Set avatar data.</param>
	private void SetAvatar(SetAvatar avatar)
	{
		// Edits the shared character data in place, then saves a copy of it in the save state. The
		// name must exist in CharacterList.
		Character chara = AssetsManager.CharacterList[avatar.CharaName];
		chara.Data.AvaId = avatar.AvatarId;
		VisnovSaveManager.SetChara(avatar.CharaName, chara.Data);

		// These handlers advance playback themselves because DoCommand does not.
		PlayNextCommand();
	}

	/// <summary>
	/// Sets the caller.
	/// </summary>
	/// <param name="caller">Set video caller data.</param>
	private void SetCaller(SetVideoCaller caller)
	{
		Character chara = AssetsManager.CharacterList[caller.CharaName];
		chara.Data.CallBody = caller.BodyId;
		chara.Data.CallEyes = caller.EyesId;
		chara.Data.CallMouth = caller.MouthId;
		VisnovSaveManager.SetCaller(caller.CharaName);
		VisnovSaveManager.SetChara(caller.CharaName, chara.Data);
		
		PlayNextCommand();
	}

	/// <summary>
	/// Sets the character.
	/// </summary>
	/// <param name="data">Set character data.</param>
	private void SetCharacter(SetCharacter data)
	{
		Character chara = AssetsManager.CharacterList[data.CharaName];
		chara.Data.BodyId = data.BodyId;
		chara.Data.EyesId = data.EyesId;
		chara.Data.MouthId = data.MouthId;
		VisnovSaveManager.SetChara(data.CharaName, chara.Data);
		
		PlayNextCommand();
	}

	/// <summary>
	/// Set if the character talking on the video call.
	/// </summary>
	/// <param name="data">Say video data.</param>
	private void SetCallerExpression(SayVideoCall data)
	{
		// Only records the expression; playback advances through the video UI.
		VisnovSaveManager.SetCallerExpression(data.ExpressionName);
	}

	#region Choice

	/// <summary>
	/// Chooses premium choice.
	/// </summary>
	/// <param name="data">Premium choice data.</param>
	private void ChooseChoice(Choice data)
	{
		// Price above zero: a real purchase, with gems updated and the id stored in
		// PremiumChoices. Price -2: the same request is sent, but success only counts it and does
		// not touch gems or PremiumChoices. Any other price: free, counted locally with no
		// request. _choiceData is stored before the call because the callbacks read it, so only
		// one purchase should be pending at a time.
		if(data.PremiumPrice > 0)
		{
			_choiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessChoice, FailedChoice);
		}
		else if(data.PremiumPrice == -2)
		{
			_choiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessConfirmPremium, FailedChoice);
		}
		else
		{
			VisnovSaveManager.BookmarkData.TotalPremium++;
			OnPremiumSuccessed(data);
		}
	}

	private void SuccessConfirmPremium(JObject obj)
	{
		VisnovSaveManager.BookmarkData.TotalPremium++;
		OnPremiumSuccessed(_choiceData);
	}
	
	private void SuccessChoice(JObject obj)
	{
		// Chapter label is 1-based: index 0 gives "ch1".
		string chapId = "ch" + (AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id) +1);
		PlayerDataManager.UpdateGem(obj);

		int use_paid = 0;
		int use_free = 0;

		// Missing gem-usage fields count as 0 in analytics.
		if(obj["use_paid"] != null)
			use_paid = (int)obj["use_paid"];

		if(obj["use_free"] != null)
			use_free = (int)obj["use_free"];

		VisnovSaveManager.BookmarkData.PremiumChoices.Add(_choiceData.ChoiceId);
        VisnovSaveManager.BookmarkData.TotalPremium++;
        OnPremiumSuccessed(_choiceData);
		MyAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _choiceData.ChoiceId, use_paid, use_free);
		TopazAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _choiceData.ChoiceId, use_paid, use_free);
	}

	private void FailedChoice(int errorCode, string msg)
	{
		OnPremiumFailed(msg, errorCode);
		// This call gets Alias even when it is null, while the next one falls back to the book id.
		MyAnalytics.SendNoGem(AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _choiceData.ChoiceId);
		TopazAnalytics.SendNoGem(AssetsManager.Book.Alias == null ? AssetsManager.Book.Id : AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _choiceData.ChoiceId);
	}

	#endregion

	#region ImageChoice

	/// <summary>
	/// Same price rules as ChooseChoice, using _imageChoiceData.
	/// </summary>
	private void ChooseImageChoice(ImageChoice data)
	{
		if(data.PremiumPrice > 0)
		{
			_imageChoiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessImageChoice, FailedImageChoice);
		}
		else if(data.PremiumPrice == -2)
		{
			_imageChoiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessConfirmImagePremium, FailedImageChoice);
		}
		else
		{
			VisnovSaveManager.BookmarkData.TotalPremium++;
			OnImagePremiumSuccessed(data);
		}
	}

	private void SuccessConfirmImagePremium(JObject obj)
	{
		VisnovSaveManager.BookmarkData.TotalPremium++;
		OnImagePremiumSuccessed(_imageChoiceData);
	}
	
	private void SuccessImageChoice(JObject obj)
	{
		string chapId = "ch" + (AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id) +1);

		int use_paid = 0;
		int use_free = 0;
		
		if(obj["use_paid"] != null)
			use_paid = (int)obj["use_paid"];
		
		if(obj["use_free"] != null)
			use_free = (int)obj["use_free"];

		PlayerDataManager.UpdateGem(obj);
		VisnovSaveManager.BookmarkData.PremiumChoices.Add(_imageChoiceData.ChoiceId);
        VisnovSaveManager.BookmarkData.TotalPremium++;
        OnImagePremiumSuccessed(_imageChoiceData);
		MyAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _imageChoiceData.ChoiceId, use_paid, use_free);
		TopazAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _imageChoiceData.ChoiceId, use_paid, use_free);
    }

	private void FailedImageChoice(int errorCode, string msg)
	{
		OnImagePremiumFailed(msg, errorCode);

		MyAnalytics.SendNoGem(AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _imageChoiceData.ChoiceId);

		TopazAnalytics.SendNoGem(AssetsManager.Book.Alias == null ? AssetsManager.Book.Id : AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _imageChoiceData.ChoiceId);
	}

	#endregion

	#region FullImageChoice

	/// <summary>
	/// Same price rules as ChooseChoice, using _fullChoiceData.
	/// </summary>
	private void ChooseFullImage(FullImageChoice data)
	{
		if(data.PremiumPrice > 0)
		{
			_fullChoiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessFullChoice, FailedFullChoice);
		}
		else if(data.PremiumPrice == -2)
		{
			_fullChoiceData = data;
			APIConnector.Instance.API.BuyPremiumChoice(StaticData.PLAYER_ID, AssetsManager.Book.Id, AssetsManager.Chapter.Id, data.ChoiceId, SuccessConfirmFullPremium, FailedFullChoice);
		}
		else
		{
			VisnovSaveManager.BookmarkData.TotalPremium++;
			OnFullImagePremiumSuccessed(data);
		}
	}

	private void SuccessConfirmFullPremium(JObject obj)
	{
		VisnovSaveManager.BookmarkData.TotalPremium++;
		OnFullImagePremiumSuccessed(_fullChoiceData);
	}

	private void SuccessFullChoice(JObject obj)
	{
		string chapId = "ch" + (AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id) +1);

		int use_paid = 0;
		int use_free = 0;
		
		if(obj["use_paid"] != null)
			use_paid = (int)obj["use_paid"];
		
		if(obj["use_free"] != null)
			use_free = (int)obj["use_free"];

		PlayerDataManager.UpdateGem(obj);
		VisnovSaveManager.BookmarkData.PremiumChoices.Add(_fullChoiceData.ChoiceId);
        VisnovSaveManager.BookmarkData.TotalPremium++;
        OnFullImagePremiumSuccessed(_fullChoiceData);
		MyAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _fullChoiceData.ChoiceId, use_paid, use_free);
		TopazAnalytics.SendPremium(StaticData.SELECTED_BOOK_ID, chapId, _fullChoiceData.ChoiceId, use_paid, use_free);
    }

	private void FailedFullChoice(int errorCode, string msg)
	{
		OnFullImagePremiumFailed(msg, errorCode);
		MyAnalytics.SendNoGem(AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _fullChoiceData.ChoiceId);
		TopazAnalytics.SendNoGem(AssetsManager.Book.Alias == null ? AssetsManager.Book.Id : AssetsManager.Book.Alias, string.Empty + AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id), _fullChoiceData.ChoiceId);
	}

	#endregion

	private void AgreeQuestion()
	{
		VisnovSaveManager.SetQuestion();
		OnQuestionReady();
	}

	private void SkipQuestion()
	{
		// Skipping the questions goes on exactly as if the chapter had none.
		ContinueChapter();
	}

	private void SendQuestAnswer(QuestionResult result)
	{
		// The result is stored on the bookmark before ContinueChapter saves it to the server.
		VisnovSaveManager.BookmarkData.QuestionResult = result;
		
		for(int i=0; i<result.Answers.Count; ++i)
		{
			MyAnalytics.SendSurvey(AssetsManager.Book.Alias, result.ChapterId, "Q" + i, "A" + result.AnswerIndex[i]);
			TopazAnalytics.SendSurvey(AssetsManager.Book.Alias, result.ChapterId, "Q" + i, "A" + result.AnswerIndex[i]);
		}

		ContinueChapter();
	}

	[ContextMenu("Clear all")]
	public void ClearSaveData()
	{
		// Wipes every PlayerPrefs key for the whole app, not only this book.
		PlayerPrefs.DeleteAll();
	}
}
