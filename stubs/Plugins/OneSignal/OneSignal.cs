// Stand-in for the OneSignal push SDK (the plug-in is not on this machine): prints one line per call; no
// notification ever arrives. OSNotificationPermission is declared by the project.
using UnityEngine;

public class OneSignal
{
    public enum OSInFocusDisplayOption { Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    static OSInFocusDisplayOption _inFocusDisplayType;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get { return _inFocusDisplayType; }
        set
        {
            _inFocusDisplayType = value;
            Debug.Log("[OneSignal] in-focus display " + value);
        }
    }

    public static UnityBuilder StartInit(string appID)
    {
        Debug.Log("[OneSignal] StartInit " + appID);
        return new UnityBuilder();
    }

    public class UnityBuilder
    {
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            return this;
        }

        public void EndInit()
        {
            Debug.Log("[OneSignal] EndInit");
        }
    }
}

public class OSNotificationOpenedResult
{
}
