/*
 * Asks the Android connectivity service, through Unity's Java bridge, whether the device has an
 * active network that is connected or connecting. Each call builds fresh Java proxies for the
 * current activity and the system service, so it depends on running inside an Android player.
 */
using UnityEngine;

namespace Renvetra.Framework.Connectivity
{
    public class ConnectivityHandler
    {
        public ConnectivityHandler()
        {

        }

        // CHECK CONNECTIVITY
        public bool IsConnectedToNetwork()
        {
            bool isConnected = false;

            // UnityPlayer's static currentActivity is the context whose getSystemService hands
            // back the connectivity manager.
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass context = new AndroidJavaClass("android.content.Context");
            string CONNECTIVITY_SERVICE = context.GetStatic<string>("CONNECTIVITY_SERVICE");
            AndroidJavaClass connManagerClass = new AndroidJavaClass("android.net.ConnectivityManager");
            AndroidJavaObject connManager = currentActivity.Call<AndroidJavaObject>("getSystemService", CONNECTIVITY_SERVICE);

            AndroidJavaClass networkInfoClass = new AndroidJavaClass("android.net.NetworkInfo");
            // getActiveNetworkInfo gives null when no network is active, which leaves the result
            // false.
            AndroidJavaObject networkInfo = connManager.Call<AndroidJavaObject>("getActiveNetworkInfo");
            if (networkInfo != null)
            {
                isConnected = networkInfo.Call<bool>("isConnectedOrConnecting");
            }

            return isConnected;
        }
    }
}
