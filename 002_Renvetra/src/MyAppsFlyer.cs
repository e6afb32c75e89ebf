/*
 * Starts AppsFlyer tracking on Start with the Android dev key, an app ID and the callback object
 * name.
 */
using UnityEngine;

public class MyAppsFlyer : MonoBehaviour
{
    public string DEV_KEY_ANDROID = "YOUR_APPSFLYER_DEV_KEY";
    public string DEV_KEY_IOS = "";

    private void Start()
    {
        AppsFlyer.setAppsFlyerKey(DEV_KEY_ANDROID);
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
        AppsFlyer.init(DEV_KEY_ANDROID, "AppsFlyerTrackerCallbacks");
    }
}
