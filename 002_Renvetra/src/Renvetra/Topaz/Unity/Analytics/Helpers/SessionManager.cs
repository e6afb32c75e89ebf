/*
 * Creates and saves the game session. CreateNewSession puts a new id in Settings.SESSION_ID, which
 * the event pool and custom session code read, and writes a session file with zero time.
 * UpdateSessionPersistence overwrites that file with the elapsed time. TerimnateSession clears the
 * id and the file path.
 */
using Renvetra.Topaz.Unity.Analytics.Messages;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class SessionManager
    {
        private string _currentSessionFile;
        private DateTime _currentSessionTime;

        private object _lock = new object();

        public SessionManager()
        {

        }

        public void CreateNewSession()
        {
            lock (_lock)
            {
                if (!Directory.Exists(Settings.DEFAULT_SESSION_SAVE_PATH))
                {
                    Directory.CreateDirectory(Settings.DEFAULT_SESSION_SAVE_PATH);
                }

                Settings.SESSION_ID = Guid.NewGuid().ToString("N");
                _currentSessionTime = DateTime.Now;

                SessionMessage sessionMessage = new SessionMessage()
                {
                    UserID = Settings.USER_ID,
                    RenvetraID = Settings.RENVETRA_ID,
                    StartTime = _currentSessionTime,
                    SessionTime = 0f
                };

                string jsonContent = JsonConvert.SerializeObject(sessionMessage).Replace("\\", string.Empty);

                _currentSessionFile = Settings.DEFAULT_SESSION_SAVE_PATH + Settings.DEFAILT_SESSION_SAVE_FILE.Replace("{sessionid}", Settings.SESSION_ID);
                File.WriteAllText(_currentSessionFile, jsonContent);
            }
        }

        /// <summary>
        /// Needs CreateNewSession first: after TerimnateSession the path is null and
        /// File.WriteAllText throws ArgumentNullException.
        /// </summary>
        public void UpdateSessionPersistence(float sessionTime)
        {
            SessionMessage sessionMessage = new SessionMessage()
            {
                UserID = Settings.USER_ID,
                RenvetraID = Settings.RENVETRA_ID,
                StartTime = _currentSessionTime,
                SessionTime = sessionTime
            };

            string jsonContent = JsonConvert.SerializeObject(sessionMessage).Replace("\\", string.Empty);
            File.WriteAllText(_currentSessionFile, jsonContent);
        }

        public void TerimnateSession()
        {
            // The session file remains on disk; only the id and path held in memory are cleared.
            Settings.SESSION_ID = null;
            _currentSessionFile = null;
        }
    }
}
