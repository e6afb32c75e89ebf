/*
 * Rewards the player for following the social pages. Tapping a link opens it and, if the player
 * has not followed yet, sets a flag. When the app resumes, OnApplicationPause(false) sends the
 * follow request for each flagged page. On success the player is marked as following, the page's
 * gem marker is hidden, gem and energy are updated and the reward is shown. On failure the error
 * screen offers a retry that repeats the same request.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;

public class FollowUsController : MonoBehaviour
{
    public FollowUsViewer Viewer;
    public string FBLink;
    public string IGLink;

    /// <summary>
    /// Set only by a tap while not yet followed and cleared on the next resume, so one tap yields
    /// at most one request.
    /// </summary>
    private bool _clickFollowFB = false;
    private bool _clickFollowIG = false;

	// Use this for initialization
	void Start ()
    {
        Viewer.OnClickFB += GoToFB;
        Viewer.OnClickIG += GoToIG;

        // Pages already followed hide their gem marker at startup.
        if (PlayerDataManager.Data.HasFollowFB)
        {
            Viewer.HideFBGem();
        }

        if(PlayerDataManager.Data.HasFollowIG)
        {
            Viewer.HideIGGem();
        }
	}

    private void OnApplicationPause(bool pause)
    {
        // pause == false means the app is resuming; checking HasFollow again skips the call if the
        // follow was already recorded meanwhile.
        if(!pause)
        {
            if(_clickFollowFB)
            {
                _clickFollowFB = false;

                if (!PlayerDataManager.Data.HasFollowFB)
                {
                    APIConnector.Instance.API.FollowFB(StaticData.PLAYER_ID, SuccessFollowFB, FailedFollowFB);
                }
            }
            


            if(_clickFollowIG)
            {
                _clickFollowIG = false;

                if (!PlayerDataManager.Data.HasFollowIG)
                {
                    APIConnector.Instance.API.FollowIG(StaticData.PLAYER_ID, SuccessFollowIG, FailedFollowIG);
                }
            }
        }
    }

    #region Facebook

    private void RetryFollowFB()
    {
        APIConnector.Instance.API.FollowFB(StaticData.PLAYER_ID, SuccessFollowFB, FailedFollowFB);
    }

    private void SuccessFollowFB(JObject result)
    {
        PlayerDataManager.Data.HasFollowFB = true;
        Viewer.HideFBGem();

        // Reward type and count are read from result["reward"], and the type is cast straight to
        // QRewardType.
        int reward_type = (int)result["reward"]["type"];
        int reward_num = (int)result["reward"]["num"];

        PlayerDataManager.UpdateGemEnergy(result);
        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);

        RewardViewer.Instance.DisplayReward((EnumList.QRewardType)reward_type, reward_num, "Terima kasih sudah mengikuti Facebook kami");
    }

    private void FailedFollowFB(int errCode, string msg)
    {
        // Retry repeats the follow call without checking the flag again.
        ErrorViewer.Instance.OnRetryClicked = RetryFollowFB;
        ErrorViewer.Instance.EnableBackButton();
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    #endregion

    #region Facebook

    private void GoToFB()
    {
        if(!PlayerDataManager.Data.HasFollowFB)
        {
            _clickFollowFB = true;
        }

        // The link opens even when already followed; only the reward request depends on the flag.
        if (!string.IsNullOrEmpty(FBLink))
            Application.OpenURL(FBLink);
    }

    #endregion

    #region Instagram

    private void RetryFollowIG()
    {
        APIConnector.Instance.API.FollowIG(StaticData.PLAYER_ID, SuccessFollowIG, FailedFollowIG);
    }

    private void SuccessFollowIG(JObject result)
    {
        PlayerDataManager.Data.HasFollowIG = true;
        Viewer.HideIGGem();

        int reward_type = (int)result["reward"]["type"];
        int reward_num = (int)result["reward"]["num"];

        RewardViewer.Instance.DisplayReward((EnumList.QRewardType)reward_type, reward_num, "Terima kasih sudah mengikuti Instagram kami");

        PlayerDataManager.UpdateGemEnergy(result);
        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
    }

    private void FailedFollowIG(int errCode, string msg)
    {
        ErrorViewer.Instance.OnRetryClicked = RetryFollowIG;
        ErrorViewer.Instance.EnableBackButton();

        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }

    #endregion

    #region Instagram

    private void GoToIG()
    {
        if(!PlayerDataManager.Data.HasFollowIG)
        {
            _clickFollowIG = true;
        }

        if (!string.IsNullOrEmpty(IGLink))
            Application.OpenURL(IGLink);
    }

    #endregion
}
