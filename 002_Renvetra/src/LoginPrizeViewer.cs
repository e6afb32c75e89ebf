/*
 * Holds a label reference for a login prize. LocalStorageRepository is a static pass-through to
 * PlayerPrefs that the startup code uses to persist values.
 */
using UnityEngine;

public class LoginPrizeViewer : MonoBehaviour
{
    public UILabel Prize;
}   

public class LocalStorageRepository
{
    public static void SetInt(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }

    public static void SetFloat(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }

    public static void SetString(string name, string value)
    {
        PlayerPrefs.SetString(name, value);
    }

    /// <summary>
    /// A missing key returns the given default, which is 0 for numbers and an empty string for text
    /// unless the caller passes another value.
    /// </summary>
    public static int GetInt(string name, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(name, defaultValue);
    }

    public static float GetFloat(string name, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(name, defaultValue);
    }

    public static string GetString(string name, string defaultValue = "")
    {
        return PlayerPrefs.GetString(name, defaultValue);
    }
}
