/*
 * Stores a five-part build version alongside the three-part app version and the numeric version
 * code derived from it. GetAppVersion, GetVersionNumber and GetVersionCode validate the build
 * string against the same pattern first. On failure they return an empty string, null and 0
 * respectively.
 */
using System;
using System.Text.RegularExpressions;

namespace Renvetra.Framework.Core
{
    [Serializable]
    public class GameVersion
    {
        public string buildVersion = "0.0.1.0.0";
        public string appVersion = "0.0.1";
        /// <summary>
        /// 10000 is what GetVersionCode gives for the default build version "0.0.1.0.0".
        /// </summary>
        public int versionCode = 10000;

        public static bool IsVersionValid(string buildVersion)
        {
            // regex for 5 number seperated by . <.> e.g : 0.0.0.0.0
            string s = "^[0-9]+\\.[0-9]+\\.[0-9]+\\.[0-9]+\\.[0-9]$";

            // The last group has no plus, so the fifth number must be a single digit: "1.2.3.4.5"
            // matches, "1.2.3.4.12" does not.
            return Regex.IsMatch(buildVersion, s);
        }

        public static string GetBuildVersion(int[] versionNumber)
        {
            return string.Join(".", Array.ConvertAll(versionNumber, Convert.ToString));
        }

        public static string GetAppVersion(string buildVersion)
        {
            if (IsVersionValid(buildVersion) == false)
            {
                return string.Empty;
            }

            string[] buildVersionArray = buildVersion.Split('.');

            string[] appVersionArray = new string[3];
            for (int i = 0; i < appVersionArray.Length; i++)
            {
                // Keeps the first three numbers, e.g. "1.2.3.4.5" gives "1.2.3".
                appVersionArray[i] = buildVersionArray[i];
            }

            return string.Join(".", appVersionArray);
        }

        public static int[] GetVersionNumber(string buildVersion)
        {
            if (IsVersionValid(buildVersion) == false)
            {
                return null;
            }

            string[] buildVersionString = buildVersion.Split('.');

            // Convert.ToInt32 throws OverflowException for a part beyond int range, which the
            // pattern does not rule out.
            return Array.ConvertAll(buildVersionString, Convert.ToInt32);
        }

        public static int GetVersionCode(string buildVersion)
        {
            if (IsVersionValid(buildVersion) == false)
            {
                return 0;
            }

            int[] number = GetVersionNumber(buildVersion);

            int versionCode = 0;
            // Each part gets its own decimal slot, e.g. "1.2.3.4.5" gives 100000000 + 2000000 +
            // 30000 + 400 + 50 = 102030450.
            versionCode += number[0] * (int)Math.Pow(10, 8);
            versionCode += number[1] * (int)Math.Pow(10, 6);
            versionCode += number[2] * (int)Math.Pow(10, 4);
            versionCode += number[3] * (int)Math.Pow(10, 2);
            versionCode += number[4] * (int)Math.Pow(10, 1);

            return versionCode;
        }
    }
}
