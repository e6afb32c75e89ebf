// Stand-in for the LocalNotifAndroid plug-in (not on this machine): prints one line per call; nothing is shown.
using System;
using UnityEngine;

public static class LocalNotifAndroid
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Debug.Log("[LocalNotif] #" + id + " in " + delay + ": " + title + " - " + message);
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("[LocalNotif] cancel #" + id);
    }
}
