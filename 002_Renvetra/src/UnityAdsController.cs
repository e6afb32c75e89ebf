/*
 * Wraps Unity Monetization placements behind a persistent singleton. Each Show call initializes if
 * needed, stores one success and one failure callback, and shows the placement. The show result is
 * moved to the game thread, turned into one callback, and then both callbacks are cleared. Only
 * one request is tracked at a time, so a new Show call replaces the callbacks of one still
 * playing.
 */
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Monetization;

public class UnityAdsController : MonoBehaviour
{
    private static UnityAdsController _instance;
    public bool IsTest;
    private UnityAction<bool> _onSuccess;
    private UnityAction _onFail;
    public string GameId = "YOUR_UNITY_GAME_ID";

    public static UnityAdsController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance survives scene loads. A later instance removes only this component,
    /// leaving its GameObject in place.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Creates the Play Games helper object that AdFinished relies on to run callbacks on the game
    /// thread.
    /// </summary>
    public void Init()
    {
        if (Monetization.isInitialized)
            return;
        PlayGamesHelperObject.CreateObject();
        Monetization.Initialize(GameId, IsTest);
    }

    public void ShowVideoAd(UnityAction<bool> onSuccess, UnityAction onFail)
    {
        if (!Monetization.isInitialized)
            Init();
        _onSuccess = onSuccess;
        _onFail = onFail;
        ShowAd("video");
    }

    public void ShowInterstitial(UnityAction<bool> onSuccess, UnityAction onFail)
    {
        if (!Monetization.isInitialized)
            Init();
        _onSuccess = onSuccess;
        _onFail = onFail;
        ShowAd("display");
    }

    public void ShowRewardedVideoAd(UnityAction<bool> onSuccess, UnityAction onFail)
    {
        if (!Monetization.isInitialized)
            Init();
        _onSuccess = onSuccess;
        _onFail = onFail;
        ShowAd("rewardedVideo");
    }

    /// <summary>
    /// If the placement is not ready, the failure callback fires at once. If it is ready but its
    /// content is not a ShowAdPlacementContent, nothing is shown and no callback runs.
    /// </summary>
    private void ShowAd(string placementId)
    {
        if (Monetization.IsReady(placementId))
        {
            ShowAdPlacementContent content = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;
            if (content != null)
                content.Show(AdFinished);
        }
        else
        {
            _onFail.Invoke();
            _onSuccess = null;
            _onFail = null;
        }
    }

    /// <summary>
    /// Finished calls success with true, Skipped calls success with false, and Failed calls the
    /// failure callback, each run on the game thread.
    /// </summary>
    private void AdFinished(ShowResult result)
    {
        if (result == ShowResult.Finished)
            PlayGamesHelperObject.RunOnGameThread(FinishWatchAd);
        if (result == ShowResult.Skipped)
            PlayGamesHelperObject.RunOnGameThread(SkipWatchAd);
        if (result == ShowResult.Failed)
            PlayGamesHelperObject.RunOnGameThread(FailedWatchAd);
    }

    private void FinishWatchAd()
    {
        _onSuccess.Invoke(true);
        _onSuccess = null;
        _onFail = null;
    }

    private void SkipWatchAd()
    {
        _onSuccess.Invoke(false);
        _onSuccess = null;
        _onFail = null;
    }

    private void FailedWatchAd()
    {
        _onFail.Invoke();
        _onSuccess = null;
        _onFail = null;
    }
}
