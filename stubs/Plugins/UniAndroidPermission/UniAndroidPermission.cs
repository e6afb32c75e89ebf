// Stand-in for the UniAndroidPermission plug-in (not on this machine): the device stand-in grants the
// permissions asked for.
using System;
using UnityEngine;

public enum AndroidPermission
{
    WRITE_EXTERNAL_STORAGE
}

public class UniAndroidPermission : MonoBehaviour
{
    public static bool IsPermitted(AndroidPermission permission)
    {
        return true;
    }

    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        Debug.Log("[UniAndroidPermission] " + permission + " granted");
        if (onAllow != null)
        {
            onAllow();
        }
    }
}
