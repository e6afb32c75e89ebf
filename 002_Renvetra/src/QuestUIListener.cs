/*
 * Loads the quest list through HomeDataManager, shows it in QuestViewer and claims quest rewards
 * through the API. GetQuest starts a load, and WaitQuest polls the HomeDataManager flags.
 * _isProcessing blocks overlapping loads, and _hasClickShow records that the player opened the
 * quest view during a load, so loading and errors are shown only in that case. A claim runs
 * ClaimQuest, SuccessClaim, UpdatePlayerData and SuccessPlayerData in turn, with _selectedQuest
 * shared along the chain, and each failure offers a retry through ErrorViewer.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class QuestUIListener : MonoBehaviour {

	public QuestViewer Viewer;
	private bool _isProcessing;
	private bool _hasClickShow;

	private static QuestUIListener _instance;

	public static QuestUIListener Instance { get { return _instance; } }

	private void Awake() {
		if (_instance == null) {
			_instance = this;
		}
	}

	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}

	private void Start() {
		GetQuest();
		Viewer.OnClickQuest += CheckQuest;
	}

	public void GetQuest() {
		if (!_isProcessing) {
			_isProcessing = true;
			HomeDataManager.GetQuestList();
			StartCoroutine(WaitQuest());
		}
	}

	private void RetryGetQuest() {
		if (_hasClickShow) {
			Viewer.Loading.SetActive(true);
		}
		GetQuest();
	}

	IEnumerator WaitQuest() {
		// Resumes once either flag is set; if both are set, the list is shown and FailedQuest
		// still runs.
		yield return new WaitUntil(() => HomeDataManager.IsQuestLoaded || HomeDataManager.IsQuestFailed);
		if (Viewer.Loading.activeSelf) Viewer.Loading.SetActive(false);
		_isProcessing = false;

		if (HomeDataManager.IsQuestLoaded) {
            _hasClickShow = false;
			UpdateQuest();
		}

		if (HomeDataManager.IsQuestFailed) FailedQuest();
	}

	public void CheckQuest() {
		// With no list and no load running, a new load starts. During a load, the viewer shows its
		// empty state with a spinner and marks the click so the result or error is shown later. If
		// the list is already loaded, nothing happens here.
		if (HomeDataManager.QuestList == null && !_isProcessing) {
			GetQuest();
		} else if (_isProcessing) {
			_hasClickShow = true;
			Viewer.ShowNoQuest();
			Viewer.Loading.SetActive(true);
		}
	}

	private void UpdateQuest() {
		Viewer.SetQuest(HomeDataManager.QuestList);
	}

	private void FailedQuest() {
		// Failures of loads the player did not ask to see stay silent.
		if (_hasClickShow) {
			Viewer.Loading.SetActive(false);
			ErrorViewer.Instance.EnableBackButton();
			ErrorViewer.Instance.OnRetryClicked = RetryGetQuest;
			ErrorViewer.Instance.SetError(HomeDataManager.ErrorQuest, HomeDataManager.ErrCodeQuest);
			ErrorViewer.Instance.ActivateMenu();
		}
	}

	private string _selectedQuest;

	public void ClaimQuest(string questId) {
		Viewer.Loading.SetActive(true);
		_selectedQuest = questId;
		APIConnector.Instance.API.ClaimQuest(StaticData.PLAYER_ID, questId, SuccessClaim, FailedClaim);
	}

	private void RetryClaim() {
		Viewer.Loading.SetActive(true);

		ErrorViewer.Instance.DisableBackButton();
		ErrorViewer.Instance.DeactivateMenu();

		APIConnector.Instance.API.ClaimQuest(StaticData.PLAYER_ID, _selectedQuest, SuccessClaim, FailedClaim);
	}

	private void SuccessClaim(JObject obj) {
		ErrorViewer.Instance.DisableBackButton();
		ErrorViewer.Instance.DeactivateMenu();

		var quest = HomeDataManager.GetQuest(_selectedQuest);
		// If the claimed quest is no longer found, the list and player data are not refreshed.
		if (quest == null)
			return;

		HomeDataManager.UpdateQuestClaim(_selectedQuest);
		Viewer.UpdateData(HomeDataManager.QuestList);

        UpdatePlayerData();

        #region unity analytics

        MyAnalytics.SendClaimQuest(quest.QFilter.By, quest.QFilter.Obj == null ? "none" : quest.QFilter.Obj);
        TopazAnalytics.SendClaimQuest(quest.QFilter.By, quest.QFilter.Obj == null ? "none" : quest.QFilter.Obj);

        #endregion
	}

    private void FailedClaim(int errCOde, string msg) {
        Viewer.Loading.SetActive(false);

        Debug.Log(errCOde + " " + msg);
        // The back button is enabled only for error code 7008; the retry always re-sends the same
        // claim.
        if (errCOde == 7008) {
            ErrorViewer.Instance.EnableBackButton();
        }
        ErrorViewer.Instance.OnRetryClicked = RetryClaim;
        ErrorViewer.Instance.SetError(msg, errCOde);
        ErrorViewer.Instance.ActivateMenu();
    }

    /// <summary>
    /// Also the retry target when loading player data fails.
    /// </summary>
    private void UpdatePlayerData() {
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();

        Viewer.Loading.SetActive(true);

        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();

        PlayerDataManager.LoadPlayerData(SuccessPlayerData, FailedPlayerData);
    }

    private void SuccessPlayerData(JObject obj) {
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();

        Viewer.Loading.SetActive(false);

        var quest = HomeDataManager.GetQuest(_selectedQuest);
        // Reads the reward from the quest after the claim; the reward is shown before the new
        // player data is applied.
        RewardViewer.Instance.DisplayReward((EnumList.QRewardType)quest.Reward.Type, quest.Reward.Num, "Hadiah menyelesaikan quest");


        PlayerDataManager.UpdateData(obj);
        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
        EnergyViewer.Instance.SetTimer((int)PlayerDataManager.Data.CoolDown);
    }

    private void FailedPlayerData(int errCode, string msg) {
        Viewer.Loading.SetActive(false);

        ErrorViewer.Instance.EnableBackButton();
        ErrorViewer.Instance.OnRetryClicked = UpdatePlayerData;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }
}
