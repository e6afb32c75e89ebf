/*
 * Runs the loading screen from launch to the home scene: it sends any saved offline batch first,
 * then daily login, campaign login and player data in turn, and only then the home sections and
 * home assets. Each stage starts the next one from its success callback, and on failure points the
 * shared error menu's retry button at the stage that failed. WaitLoad polls the static flags of
 * HomeDataManager and IAPDataManager, and WaitAllData changes scene once both the home half and
 * the player half have finished.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HomeDataLoader : MonoBehaviour {
	/// <summary>
	/// Each flag marks a home section still to be requested; WaitLoad clears it once that section
	/// has loaded, so a retry after a partial failure asks only for what is missing.
	/// </summary>
	private bool _needBookmark = true, _needFeatured = true, _needFresh = true, _needAllBook = true, _needIAP = true;
	private bool _hasLoadHome = false, _hasLoadPlayer = false;
	/// <summary>
	/// Kept so LoadHomeData, which retries also call, runs at most one WaitLoad at a time.
	/// </summary>
	private Coroutine _waitLoadCoroutine = null; 

	/// <summary>
	/// Starts as an empty delegate, so ProgressAsset can invoke it with no subscriber attached.
	/// </summary>
	public UnityAction<float, string> OnProgressDownload = delegate (float a, string b) { };

	/// <summary>
	/// News, analytics and history calls are started here but not awaited; the scene change does
	/// not depend on them.
	/// </summary>
	private void Start() {
		HomeDataManager.GetNews();
		MyAnalytics.SendFirstTime("LoadingHome");
		PlayerDataManager.LoadEnergyHistory();
		PlayerDataManager.SendHistory();
		ProcessInitial();
	}

	[ContextMenu("Logout")]
	public void Logout() {
	}

	void ProcessInitial() {
		MainUIViewer.Instance.ShowLoading();
		BatchManager.LoadLocalBatch();
		// A saved batch counts as pending if it holds any entries, an IAP id or failure reports. In
		// that case login waits until the batch is sent, so the offline progress reaches the server
		// before fresh player data is fetched.
		if (BatchManager.Batch.BatchList.Count > 0 || !string.IsNullOrEmpty(BatchManager.IAPBatch.IapId) || BatchManager.IAPFails.HasItem()) {
			// While the batch is pending, the retry button sends it again instead of repeating the
			// whole start-up.
			ErrorViewer.Instance.OnRetryClicked = delegate () {
				SaveBatch();
			};
			SaveBatch();
		} else {
			LoadDailyLogin();
		}

		// Started in both branches, so the scene change waits no matter which path login takes.
		StartCoroutine(WaitAllData());
	}

	void SaveBatch() {
		ErrorViewer.Instance.DeactivateMenu();
		BatchManager.ProcessBatch(delegate () {
			LoadDailyLogin();
		}, FailedBatch);
	}

	void FailedBatch(int errorCode, string msg) {
		ErrorViewer.Instance.SetError(msg, errorCode);
		ErrorViewer.Instance.ActivateMenu();
	}

	void FailedAssets(int errorCode, string msg) {
		ErrorViewer.Instance.SetError(msg, errorCode);
		ErrorViewer.Instance.ActivateMenu();
	}

	void ProgressAsset(float percentage, string msg) {
		OnProgressDownload(percentage, msg);
	}

	void LoadHomeData() {
		// Retrying re-runs this method, and the _need flags make it skip sections already loaded.
		ErrorViewer.Instance.OnRetryClicked = delegate () {
			LoadHomeData();
		};
		ErrorViewer.Instance.DeactivateMenu();

		HomeDataManager.GetGenreList();

		if (_needBookmark) {
			HomeDataManager.LoadBookmarks(StaticData.PLAYER_ID);
		}

		if (_needFeatured) {
			HomeDataManager.LoadFeatured();
		}

		if (_needFresh) {
			HomeDataManager.LoadFresh();
		}

		if (_needAllBook) {
			HomeDataManager.LoadAllBook();
		}

		if (_needIAP) {
			IAPDataManager.LoadIAP();
		}

		if (_waitLoadCoroutine == null) {
			_waitLoadCoroutine = StartCoroutine(WaitLoad());
		}
	}

	IEnumerator WaitLoad() {
        // Ends as soon as any one section fails, even if other requests are still running.
        yield return new WaitUntil(() => (HomeDataManager.IsBookmarkLoaded &&  HomeDataManager.IsFreshLoaded && HomeDataManager.IsFeaturedLoaded && HomeDataManager.IsAllBookLoaded && IAPDataManager.IsIAPLoaded) || (HomeDataManager.IsBookmarkFailed || HomeDataManager.IsFreshFailed || HomeDataManager.IsFeaturedFailed || HomeDataManager.IsAllBookFailed || IAPDataManager.IsIAPFailed));
        if (HomeDataManager.IsBookmarkLoaded && HomeDataManager.IsFreshLoaded && HomeDataManager.IsFeaturedLoaded && HomeDataManager.IsAllBookLoaded && IAPDataManager.IsIAPLoaded) {
            LoadHomeAssets();
            yield return new WaitUntil(() => (HomeAssetsManager.HasLoadHomeAsset));
            _hasLoadHome = true;
        } else {
			// Cleared so the next LoadHomeData starts a new wait.
			_waitLoadCoroutine = null;

			// Example: Fresh fails while AllBook is still in flight; AllBook is neither loaded nor
			// failed, so _needAllBook stays true and a retry asks for both Fresh and AllBook.
			if (HomeDataManager.IsBookmarkFailed) {
				ErrorViewer.Instance.SetError(HomeDataManager.ErrorBookmark, HomeDataManager.ErrCodeBookmark);
				ErrorViewer.Instance.ActivateMenu();
			} else if (HomeDataManager.IsBookmarkLoaded) {
				_needBookmark = false;
			}

			if (HomeDataManager.IsFreshFailed) {
				ErrorViewer.Instance.SetError(HomeDataManager.ErrorFresh, HomeDataManager.ErrCodeFresh);
				ErrorViewer.Instance.ActivateMenu();
			} else if (HomeDataManager.IsFreshLoaded) {
				_needFresh = false;
			}

			if (HomeDataManager.IsFeaturedFailed) {
				ErrorViewer.Instance.SetError(HomeDataManager.ErrorFeatured, HomeDataManager.ErrCodeFeatured);
				ErrorViewer.Instance.ActivateMenu();
			} else if (HomeDataManager.IsFeaturedLoaded) {
				_needFeatured = false;
			}

			if (HomeDataManager.IsAllBookFailed) {
				ErrorViewer.Instance.SetError(HomeDataManager.ErrorAllBook, HomeDataManager.ErrCodeAllBook);
				ErrorViewer.Instance.ActivateMenu();
			} else if (HomeDataManager.IsAllBookLoaded) {
				_needAllBook = false;
			}

			if (IAPDataManager.IsIAPFailed) {
				ErrorViewer.Instance.SetError(IAPDataManager.ErrorIAP, IAPDataManager.ErrCodeIAP);
				ErrorViewer.Instance.ActivateMenu();
			} else if (IAPDataManager.IsIAPLoaded) {
				_needIAP = false;
			}
		}
	}

	void LoadHomeAssets() {
		ErrorViewer.Instance.OnRetryClicked = delegate () {
			LoadHomeAssets();
		};
		ErrorViewer.Instance.DeactivateMenu();

		HomeAssetsManager.LoadAllAssets(FailedAssets, ProgressAsset);
	}

	void LoadDailyLogin() {
		// Daily login must succeed before campaign login, which must succeed before player data is
		// fetched.
		LoginManager.DailyLogin(delegate (JObject obj) {
			LoginManager.SetDaily(obj);
			LoginManager.CampaignLogin(SuccessCampaignLogin, FailedCampaignLogin);
		}, FailDailyLogin);
	}

	void FailDailyLogin(int errorCode, string msg) {
		ErrorViewer.Instance.OnRetryClicked = delegate () {
			LoadDailyLogin();
		};
		ErrorViewer.Instance.SetError(msg, errorCode);
		ErrorViewer.Instance.ActivateMenu();
	}

	void LoadPlayerData() {
        PlayerDataManager.LoadPlayerData(SuccessPlayerData, FailedPlayerData);
	}

    void SuccessCampaignLogin(JObject obj) {
		LoginManager.SetCampaignLogin(obj);
		LoadPlayerData();
    }

    void FailedCampaignLogin(int errCode, string msg) {
        Debug.Log("FAILED CAMPAIGN " + errCode + " : " + msg);
        // The campaign login is retried straight away, without the error menu or any delay.
        LoginManager.CampaignLogin(SuccessCampaignLogin, FailedCampaignLogin);
    }

    void SuccessPlayerData(JObject data) {
		// Player data is stored before the home load starts; _hasLoadPlayer is set now, while
		// _hasLoadHome waits for WaitLoad and the assets.
		PlayerDataManager.UpdateData(data);
		LoadHomeData();

		LoginTimer.Instance.StartCounter(PlayerDataManager.Data.NextLogin);
		_hasLoadPlayer = true;
	}

	void FailedPlayerData(int errCode, string msg) {
		ErrorViewer.Instance.OnRetryClicked = delegate () {
            LoadPlayerData();
		};
		ErrorViewer.Instance.SetError(msg, errCode);
		ErrorViewer.Instance.ActivateMenu();
	}

	IEnumerator WaitAllData() {
		yield return new WaitUntil(() => (_hasLoadHome && _hasLoadPlayer));
		SceneLoader.Instance.GoToHome();
	}

	void FinishSignUp(bool isSuccess, int errorCode) {
		if (isSuccess) {
			MainUIViewer.Instance.ShowLoading();
			ProcessInitial();
		}
	}

	void FinishLogin(bool isSuccess, int errorCode) {
		if (isSuccess) {
			MainUIViewer.Instance.ShowLoading();
			ProcessInitial();
		}
	}
}
