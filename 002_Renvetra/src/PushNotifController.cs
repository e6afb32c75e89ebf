using UnityEngine;

public class PushNotifController : MonoBehaviour {
    private void Awake () {
        // The component is kept across scene loads.
        DontDestroyOnLoad (this);
    }

    // Use this for initialization
    void Start () {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
        .HandleNotificationOpened (HandleNotificationOpened)
        .EndInit();
        // Notifications that arrive while the app is in the foreground are still shown as system
        // notifications.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    // Gets called when the player opens the notification.
    private static void HandleNotificationOpened (OSNotificationOpenedResult result) {

    }
}
