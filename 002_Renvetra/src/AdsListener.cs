using UnityEngine;
using UnityEngine.UI;

using PELROVIO;

/// <summary>
/// AdsListener handle logic on adding ads
/// </summary>
public class AdsListener : MonoBehaviour
{
    /// <summary>
    /// Viewer for Ads container
    /// </summary>
    public AdsViewer Viewer;

    private EnumList.QRewardType _rType;
    private int _qty;

	// Use this for initialization
	void Start ()
    {
        CheckAds();
        Viewer.Item.OnAdsClicked += ShowAds;
        
    }

    /// <summary>
    /// Action to check Ads remaining limit
    /// </summary>
    private void CheckAds()
    {
        // Remaining ads are max minus progress; e.g. 5 max with 3 watched shows "2", and 0 or less
        // disables the button.
        int totalAds = PlayerDataManager.Data.MaxRewardedAds - PlayerDataManager.Data.RewardedAdsProgress;

        if (totalAds > 0)
        {
            Viewer.SetAds(PlayerDataManager.Data.MaxRewardedAds - PlayerDataManager.Data.RewardedAdsProgress + string.Empty, null);
            Viewer.EnableAds();
        }
        else
        {
            Viewer.SetAds("0", null);
            Viewer.DisableAds();
        }
    }

    /// <summary>
    /// Trigger Ads video container 
    /// </summary>
    public void ShowAds()
    {   
        if (!Viewer.Loading.activeSelf)
        {
            Viewer.Loading.SetActive(true);
        }

        // Back navigation is blocked until the ad fails, the claim succeeds or the claim fails.
        HomeUIViewer.Instance.IsBackEnabled = false;
        MyAds.ShowRewardedVideo(FinishAds, FailedAds);
    }

    /// <summary>
    /// action triggered when ads video is finished
    /// call api to get reward on server
    /// </summary>
    private void FinishAds(bool isClicked)
    {
        // A local count of finished ads is kept separately from the server's progress.
        int cnt = LocalStorageRepository.GetInt("ttl_ads", 0);
        cnt++;

        LocalStorageRepository.SetInt("ttl_ads", cnt);
        // The reward is granted by the server claim, not by finishing the ad.
        APIConnector.Instance.API.ClaimAds(StaticData.PLAYER_ID, SuccessClaim, FailedClaim);
    }

    private void FailedAds()
    {
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        ErrorViewer.Instance.EnableBackButton();
        // A failed ad allows retry by showing the ad again; a failed claim retries only the claim,
        // so the ad is not watched twice.
        ErrorViewer.Instance.OnRetryClicked = ShowAds;
        ErrorViewer.Instance.SetError("Tidak ada Ads yang tersedia", 0);
        ErrorViewer.Instance.ActivateMenu();
    }

    /// <summary>
    /// Fallback claim if something error on server
    /// </summary>
    private void RetryClaim()
    {
        APIConnector.Instance.API.ClaimAds(StaticData.PLAYER_ID, SuccessClaim, FailedClaim);
    }

    /// <summary>
    /// Success claim callback
    /// Update ads progress and display reward
    /// </summary>
    /// <param name="obj"></param>
    private void SuccessClaim(Newtonsoft.Json.Linq.JObject obj)
    {
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        // Server values replace the local limits before the button state is refreshed.
        PlayerDataManager.SetAds((int)obj["progress"], (int)obj["max"]);
        CheckAds();



        _rType = (EnumList.QRewardType)(int)obj["add"]["type"];
        _qty = (int)obj["add"]["num"];

        // The balance is added only when the reward popup closes; the handler unsubscribes itself
        // so each claim credits once.
        RewardViewer.Instance.BackListener.OnClosed += UpdatePlayerData;
        RewardViewer.Instance.DisplayReward(_rType, _qty, "Hadiah menonton Ads");
    }

    /// <summary>
    /// Failed claim callback
    /// </summary>
    /// <param name="errCode"></param>
    /// <param name="msg"></param>
    private void FailedClaim(int errCode, string msg)
    {
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.OnRetryClicked = RetryClaim;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    private void UpdatePlayerData()
    {
        RewardViewer.Instance.BackListener.OnClosed -= UpdatePlayerData;

        // Non-gem rewards go to energy.
        if (_rType == EnumList.QRewardType.Gem)
        {
            PlayerDataManager.Data.Gem += _qty;
        }
        else
        {
            PlayerDataManager.Data.Energy += _qty;
        }

        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
    }
}
