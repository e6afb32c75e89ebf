/*
 * Static entry point to the framework that routes log calls to Unity's console and exposes the
 * connectivity and purchasing manager singletons. The package overloads prefix messages as "AGT
 * <package> => <message>". They pass the caller's text in as a format argument, so braces in a
 * plain message are printed as they are and never parsed.
 */
using Renvetra.Framework.Connectivity;
using Renvetra.Framework.Purchasing;
using UnityEngine;

namespace Renvetra.Framework.Core
{
    public class AGT
    {
        public static void Init()
        {

        }

        #region Logging
        /// <summary>
        /// Slot 0 takes the PackageType name and slot 1 the message, e.g. Connectivity with "ok"
        /// gives "AGT Connectivity =&gt; ok".
        /// </summary>
        private static string PACKAGE_LOG_FORMAT = "AGT {0} => {1}";

        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Debug.LogWarningFormat(format, args);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Debug.LogErrorFormat(format, args);
        }

        public static void Log(PackageType package, string message)
        {
            LogFormat(PACKAGE_LOG_FORMAT, package.ToString(), message);
        }

        public static void LogFormat(PackageType package, string format, params object[] args)
        {
            // The caller's format is applied first, and its result is then inserted as plain text
            // after the package prefix.
            LogFormat(PACKAGE_LOG_FORMAT, package.ToString(), string.Format(format, args));
        }

        public static void LogWarning(PackageType package, string message)
        {
            LogWarningFormat(PACKAGE_LOG_FORMAT, package.ToString(), message);
        }

        public static void LogWarningFormat(PackageType package, string format, params object[] args)
        {
            LogWarningFormat(PACKAGE_LOG_FORMAT, package.ToString(), string.Format(format, args));
        }

        public static void LogError(PackageType package, string message)
        {
            LogErrorFormat(PACKAGE_LOG_FORMAT, package.ToString(), message);
        }

        public static void LogErrorFormat(PackageType package, string format, params object[] args)
        {
            LogErrorFormat(PACKAGE_LOG_FORMAT, package.ToString(), string.Format(format, args));
        }

        #endregion

        public static ConnectivityManager Connectivity
        {
            // Each access goes through the manager's lazy Instance, which creates the manager on
            // first use.
            get { return ConnectivityManager.Instance; }
        }

        public static PurchasingManager Purchasing
        {
            get { return PurchasingManager.Instance; }
        }
    }
}
