/*
 * Compares the app's built-in bundle number with numbers read from a remote XML file and reports
 * the result through OnVersionChecked. CheckVersion is a coroutine that must be started with
 * StartCoroutine: it downloads the XML, ParseXML fills the latest and minimum fields, and the
 * outcome is chosen from the Android bundle numbers. GoToDownloadPage opens the Android store
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VersionManager : MonoBehaviour
{

    public enum VersionErrorType
    {
        None = 0,
        NeedUpdate = 1,
        VersionServerError = 2,
        ConnectionError = 3,
        NewUpdate = 4
    }

    /// <summary>
    /// The bundle numbers, not the version strings, decide the outcome of the check.
    /// </summary>
    public const string CURRENT_ANDROID_VERSION = "1.0.2";
    public const int CURRENT_ANDROID_BUNDLE = 13;

    public const string CURRENT_IOS_VERSION = "0";
    public const int CURRENT_IOS_BUNDLE = 0;

    public string AndroidStoreLink = "https://play.google.com/store/apps/details?id=com.agatestudio.ciayostories";
    public string IOSStoreLink = string.Empty;
    public string XMLVersionLink = "https://static.example/game-version-control/com.agatestudio.ciayostories.xml";

    /// <summary>
    /// The bool is true whenever a connection was available, even if the download or parsing
    /// failed.
    /// </summary>
    public UnityAction<bool, VersionErrorType> OnVersionChecked = delegate { };

    private string _xmlText = string.Empty;

    private string _latestAndroidVersion = string.Empty;
    private int _latestAndroidBundle = 0;

    private string _latestIOSVersion = string.Empty;
    private int _latestIOSBundle = 0;

    private int _minAndroidBundle = 0;

    private int _minIOSBundle = 0;

    private void Start () {
        // Saves the current Android version string under v_ver on each start.
        LocalStorageRepository.SetString ("v_ver", CURRENT_ANDROID_VERSION);
    }

    public IEnumerator CheckVersion()
    {
        // Only device reachability is checked here; with no network the result is (false,
        // ConnectionError) and no request is made.
        var hasConnection = Application.internetReachability != NetworkReachability.NotReachable;
        if (hasConnection)
        {
            WWW www = new WWW (XMLVersionLink);
            yield return www;
            // After an error the fields keep their previous values, or 0 if never set, so 13 < 0
            // is false and the result below is None.
            if (www.error != null) {
                Debug.Log (www.error);
            } else {
                _xmlText = www.text;
                // Removes one leading character when the text does not start with '<', so LoadXml
                // sees the root element first; only one character is ever removed.
                if (_xmlText.Length > 0 && _xmlText [0] != '<') {
                    _xmlText = _xmlText.Remove (0, 1);
                }
                ParseXML (_xmlText);
            }
            www.Dispose ();

            // Example: latest 15 and min 14 give 13 < 14, so NeedUpdate; latest 15 and min 12 give
            // NewUpdate; latest 13 gives None.
            if (CURRENT_ANDROID_BUNDLE < _latestAndroidBundle)
            {
                if (CURRENT_ANDROID_BUNDLE < _minAndroidBundle) {
                    OnVersionChecked.Invoke (true, VersionErrorType.NeedUpdate);
                } else {
                    OnVersionChecked.Invoke (true, VersionErrorType.NewUpdate);
                }
            }
            else
            {
                OnVersionChecked.Invoke (true, VersionErrorType.None);
            }
        }
        else
        {
            OnVersionChecked.Invoke (false, VersionErrorType.ConnectionError);
        }
    }

    private void ParseXML(string xml)
    {
        if(string.IsNullOrEmpty(xml))
        {
            Debug.Log("XML file is empty, skip version check");
            return;
        }

        try
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Setting no resolver stops LoadXml from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);

            // A missing node makes SelectSingleNode return null, which throws; fields assigned
            // before that point keep their new values, and the rest keep their old ones.
            _latestAndroidVersion = xmlDoc.SelectSingleNode("//version-check/android-version").InnerText;
            _latestAndroidBundle = int.Parse(xmlDoc.SelectSingleNode("//version-check/android-bundle").InnerText);
            _minAndroidBundle = int.Parse(xmlDoc.SelectSingleNode("//version-check/min-android-bundle").InnerText);

            _latestIOSVersion = xmlDoc.SelectSingleNode("//version-check/ios-version").InnerText;
            _latestIOSBundle = int.Parse(xmlDoc.SelectSingleNode("//version-check/ios-bundle").InnerText);
            _minIOSBundle = int.Parse(xmlDoc.SelectSingleNode ("//version-check/min-ios-bundle").InnerText);
        }
        catch
        {
            Debug.Log("Error while loading xml file");
        }
    }

    public void GoToDownloadPage()
    {
        string url = AndroidStoreLink;

        // Always opens the Android link, whatever the platform.
        Application.OpenURL(url);
    }


}
