/*
 * Holds project-wide app settings as a ScriptableObject loaded from Resources, with the Android
 * package, logo and signing fields grouped in a serialisable class. Instance loads the asset once
 * and caches it.
 */
using System;
using UnityEngine;

namespace Renvetra.Framework.Core
{
    [Serializable]
    public class AndroidAppConfig
    {
        public string packageName = "com.lansaren.casualgameframework";
        public bool autoRemoveUnityLogo = true;
        public string keystorePath = "renvetra-release.keystore";
        public string keystorePassword = "<KEYSTORE_PASSWORD>";
        public string keystoreAlias = "casual";
        public string keystoreAliasPassword = "<KEYSTORE_ALIAS_PASSWORD>";
    }

    public class AppConfig : ScriptableObject
    {
        public static string DEFAULT = "_Core_/AppConfig";
        public static string CUSTOM = "Core/AppConfig";
        private static AppConfig _instance = null;
        /// <summary>
        /// Looks up the CUSTOM path first and falls back to DEFAULT, so a project asset at
        /// Core/AppConfig overrides the bundled one. If neither exists it returns null and retries
        /// both loads on the next access.
        /// </summary>
        public static AppConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<AppConfig>(CUSTOM);

                    if (_instance == null)
                    {
                        _instance = Resources.Load<AppConfig>(DEFAULT);
                    }
                }
                return _instance;
            }
        }

        #region CONST
        public static readonly BuildMode BUILD_MODE;
        public static readonly Environment ENVIRONMENT;
        #endregion

        #region VARIABLE
        public GameVersion version;
        public AndroidAppConfig android;
        #endregion

        #region INITIALIZE
        public AppConfig()
        {

        }
        #endregion
    }
}
