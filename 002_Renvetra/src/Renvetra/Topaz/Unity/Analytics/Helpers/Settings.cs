/*
 * Static configuration for the analytics module: identifiers, credentials, server URL, send and
 * save timings in seconds, and the folders and file-name templates for buffered data under
 * Application.persistentDataPath.
 */
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// These four start null until assigned; UserPurchaseManager copies USER_ID and SESSION_ID
        /// when it is constructed.
        /// </summary>
        public static string RENVETRA_ID, USER_ID, SESSION_ID, DEVICE_ID;
        public static string ANALYTICS_ID = "default_id";
        public static string ANALYTICS_ANALYTICS_KEY = "default_key";
        public static string TOPAZ_ANALYTICS_ID = "YOUR_TOPAZ_ANALYTICS_ID";
        public static string TOPAZ_ANALYTICS_KEY = "YOUR_TOPAZ_ANALYTICS_KEY";
        /// <summary>
        /// Read from ServerApiUrl once, when this class is first initialised; later changes there
        /// are not picked up.
        /// </summary>
        public static string SERVER_URL = ServerApiUrl.Instance.ServerAnalyticsUrl;
        /// <summary>
        /// AnalyticsManagerObject passes these to InvokeRepeating, so the first send comes after 30
        /// s and then one every 60 s.
        /// </summary>
        public static float HTTP_SEND_INTERVAL = 60.0f;
        public static float HTTP_SEND_DELAY = 30.0f;
        public static string CURRENCY_CONVERSION_URL;

        /* User Credentials */

        public static string PERSISTENT_PATH_FILE = Application.persistentDataPath;
        /// <summary>
        /// Static initialisers run in declaration order, so PERSISTENT_PATH_FILE must stay above
        /// the paths built from it. Each path is concatenated only once; for example "/data" gives
        /// "/data/user/".
        /// </summary>
        public static string USER_CREDENTIAL_PATH = PERSISTENT_PATH_FILE + "/user/";
        public static string USER_CREDENTIAL_FILE = "player_data.json";

        /* Event Saving */

        public static string ANALYTICS_API_VERSION = "1.1";
        public static float FILE_EVENT_SAVE_INTERVAL = 10.0f;
        public static float FILE_EVENT_SAVE_DELAY = 0.0f;
        public static string DEFAULT_EVENT_FILE_PATH = PERSISTENT_PATH_FILE + "/buffer/";
        public static string DEFAULT_EVENT_FILE_NAME = "event-{eventid}.json";

        /* Session Saving */

        public static float FILE_SESSION_SAVE_INTERVAL = 10.0f;
        public static float FILE_SESSION_SAVE_DELAY = 0.0f;
        public static string DEFAULT_SESSION_SAVE_PATH = PERSISTENT_PATH_FILE + "/session/";
        public static string DEFAILT_SESSION_SAVE_FILE = "session-{sessionid}.json";

        /* Transaction Saving */

        public static string DEFAULT_TRANSACTION_SAVE_PATH = PERSISTENT_PATH_FILE + "/transaction/";
        public static string DEFAILT_TRANSACTION_SAVE_FILE = "transaction-{transactionid}.json";

        /* Custom Session Saving */

        public static float FILE_CUSTOM_SESSION_SAVE_INTERVAL = 3.0f;
        public static float FILE_CUSTOM_SESSION_SAVE_DELAY = 0.0f;
        public static string DEFAULT_CUSTOM_SESSION_SAVE_PATH = PERSISTENT_PATH_FILE + "/custom_session/";
        public static string DEFAULT_CUSTOM_SESSION_SAVE_FILE = "custom_session-{custsessionid}.json";

    }
}
