/*
 * Static front for the ads controller singleton, plus a test component that initializes ads on
 * start and logs rewarded-video results.
 */
using UnityEngine;
using UnityEngine.Events;

public static class MyAds
{
    public static void Init()
    {
        UnityAdsController.Instance.Init();
    }

    /// <summary>
    /// Routes to ShowVideoAd, which plays the "video" placement rather than the controller's
    /// "display" one.
    /// </summary>
    public static void ShowInterstitial(UnityAction<bool> onSuccess, UnityAction onFailed)
    {
        UnityAdsController.Instance.ShowVideoAd(onSuccess, onFailed);
    }

    public static void ShowRewardedVideo(UnityAction<bool> onSuccess, UnityAction onFailed)
    {
        UnityAdsController.Instance.ShowRewardedVideoAd(onSuccess, onFailed);
    }
}

public class TestAds : MonoBehaviour {
    void Start () {
        MyAds.Init();
	}
	
    public void ShowRewardedVideo()
    {
        MyAds.ShowRewardedVideo(onSuccess, onFailed);
    }

    void onSuccess(bool isFinished)
    {
        Debug.Log("SUCCESS, FINISH: " + isFinished);
    }

    void onFailed()
    {
        Debug.Log("FAILED");
    }
}
