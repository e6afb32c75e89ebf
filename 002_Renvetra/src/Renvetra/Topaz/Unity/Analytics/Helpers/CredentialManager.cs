/*
 * Loads or creates the player's stored identity. If the JSON file holding a user id and a device
 * id exists, InitiateCredential reads it. Otherwise it makes a new user id, takes Unity's device
 * identifier, and saves both. Either way it puts them in Settings.USER_ID and Settings.DEVICE_ID,
 * which the session, custom session and event pool code read when they build messages, so it has
 * to run before them.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class CredentialManager
    {
        private class UserCredential
        {
            public string UserID { get; set; }

            public string DeviceID { get; set; }
        }

        public CredentialManager()
        {

        }

        public void InitiateCredential()
        {
            UserCredential credential = new UserCredential();

            // Path and file name are joined by plain concatenation, so the path setting must end
            // in a directory separator.
            if (File.Exists(Settings.USER_CREDENTIAL_PATH + Settings.USER_CREDENTIAL_FILE))
            {
                string credentialObject = File.ReadAllText(Settings.USER_CREDENTIAL_PATH + Settings.USER_CREDENTIAL_FILE);

                credential = JsonConvert.DeserializeObject<UserCredential>(credentialObject);

                Settings.USER_ID = credential.UserID;
                Settings.DEVICE_ID = credential.DeviceID;
            }
            else
            {
                // The "N" format gives 32 hex digits with no hyphens, and once saved the id is
                // reused on every later launch.
                credential.UserID = System.Guid.NewGuid().ToString("N");
                credential.DeviceID = SystemInfo.deviceUniqueIdentifier;

                Settings.USER_ID = credential.UserID;
                Settings.DEVICE_ID = credential.DeviceID;

                if (!Directory.Exists(Settings.USER_CREDENTIAL_PATH))
                {
                    Directory.CreateDirectory(Settings.USER_CREDENTIAL_PATH);
                }

                string jsonContent = JsonConvert.SerializeObject(credential).Replace("\\", string.Empty);
                File.WriteAllText(Settings.USER_CREDENTIAL_PATH + Settings.USER_CREDENTIAL_FILE, jsonContent);
            }
        }
    }
}
