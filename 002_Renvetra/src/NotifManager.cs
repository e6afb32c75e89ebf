/*
 * Keeps a notifications on/off setting in local storage and uses it to either schedule or cancel
 * an Android local notification by id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NotifManager{
    
    public static bool IsNotifOn = false;

    public static void LoadData () {
        // Defaults to 1, so notifications count as on until the player turns them off.
        IsNotifOn = LocalStorageRepository.GetInt ("notif_setting", 1) == 1;
    }

    public static void SetNotif (bool isOn) {
        IsNotifOn = isOn;
        LocalStorageRepository.SetInt ("notif_setting", isOn ? 1 : 0);
    }

    public static void SetNotif (int id, float delay, string title, string message) {
        if (IsNotifOn) {
            // The delay is in seconds and is truncated, so 90.7 becomes a 90-second TimeSpan.
            LocalNotifAndroid.SendNotification(id, new System.TimeSpan(0, 0, (int)delay), title, message);
        } else {
            LocalNotifAndroid.CancelNotification (id);
        }
    }
}
