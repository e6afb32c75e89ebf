// Stand-in for the GameAnalytics SDK's GameAnalytics class (the plug-in is not on this machine): prints one
// line per call, no network. The SDK's enums are declared by the project (002_Renvetra/src/GameAnalyticsSDK).
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void SetCustomId(string customId)
        {
            Debug.Log("[GameAnalytics] custom id " + customId);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("[GameAnalytics] design event " + eventName + " " + eventValue);
        }
    }
}
