// Stand-in for the AppsFlyer SDK (the plug-in is not on this machine): prints one line per call, no network.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer] key " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("[AppsFlyer] app id " + appleAppId);
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("[AppsFlyer] init " + devKey + ", callbacks to " + callbackObject);
    }
}
