/*
 * Maps each ThirdpartyVendor value to a root namespace string. The table is static and filled
 * once, when the type is first used.
 */
using System.Collections.Generic;

namespace Renvetra.Framework.Core
{
    public class Thirdparty
    {
        /// <summary>
        /// Namespace of Thirdpary Package
        /// </summary>
        public static readonly Dictionary<ThirdpartyVendor, string> NAMESPACE = new Dictionary<ThirdpartyVendor, string>{

            /// Core Extension
            { ThirdpartyVendor.NativeShare, "LansaRen.Plugin.NativeShare" },
            { ThirdpartyVendor.AndroidBackup, "LansaRen.Plugin.AndroidBackup" },
            { ThirdpartyVendor.AdaptiveIcon, "LansaRen.Plugin.AdaptiveIcon" },
            { ThirdpartyVendor.RuntimePermission, "LansaRen.Plugin.RuntimePermission" },
            { ThirdpartyVendor.Topaz, "Renvetra.Topaz.Unity" },
            { ThirdpartyVendor.Admob, "GoogleMobileAds.Api" },
            { ThirdpartyVendor.Appsflyer, "AppsFlyerSDK" },
            { ThirdpartyVendor.Facebook, "Facebook.Unity" },
            { ThirdpartyVendor.Firebase, "Firebase" },
            /// Game Developer Service
            { ThirdpartyVendor.GameAnalytics, "GameAnalyticsSDK" },
            /// Simple Service
            { ThirdpartyVendor.NotificationAgasper, "Notification.Agasper" },
            { ThirdpartyVendor.TouchConsole, "Opencoding.Console" },
            /// IAP Service
            { ThirdpartyVendor.UnityPurchasing, "UnityEngine.Purchasing.Default" }
           
        };
    }
}
