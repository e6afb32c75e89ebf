/*
 * Tracks at most one custom session inside the game session and mirrors it to a JSON file.
 * InitializeCustomSession makes the save folder. StartCustomSession opens a session with a new id
 * and writes its file. UpdateCustomSessionPersistence rewrites that file with the elapsed time,
 * and StopCurrentCustomSession ends the session. User and session ids are read from Settings at
 * each write.
 */
using Renvetra.Topaz.Unity.Analytics.Messages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class CustomSessionManager
    {
        /// <summary>
        /// Set on start and kept after stop, and each new session gets its own file.
        /// </summary>
        private string _currenctCustomSessionFile;
        private DateTime _currentSessionTime;
        private string _currentCustomSessionID;
        private bool _isACustomSessionStart;
        private List<EventData> _currentSessionData;

        /// <summary>
        /// Guards only the directory creation; start, update and stop run without it.
        /// </summary>
        private object _lock = new object();

        public CustomSessionManager()
        {
            _isACustomSessionStart = false;
            _currentSessionData = new List<EventData>();
        }

        public void InitializeCustomSession()
        {
            lock (_lock)
            {
                if (!Directory.Exists(Settings.DEFAULT_CUSTOM_SESSION_SAVE_PATH))
                {
                    Directory.CreateDirectory(Settings.DEFAULT_CUSTOM_SESSION_SAVE_PATH);
                }
            }
        }

        /// <summary>
        /// Create new custom session but current game session won't be stopped.
        /// </summary>
        public void StartCustomSession(List<EventData> SessionDataAttribute)
        {
            // A second start while one is running is logged and ignored, so the first session's
            // id, file and data are kept.
            if (!_isACustomSessionStart)
            {
                _isACustomSessionStart = true;
                _currentSessionTime = DateTime.Now;

                _currentCustomSessionID = System.Guid.NewGuid().ToString("N");
                // The "{custsessionid}" token in the file name template is replaced by the new id.
                _currenctCustomSessionFile = Settings.DEFAULT_CUSTOM_SESSION_SAVE_PATH + Settings.DEFAULT_CUSTOM_SESSION_SAVE_FILE.Replace("{custsessionid}", _currentCustomSessionID);

                // Stores the caller's list itself, not a copy, so later changes to that list show
                // up in the next file write.
                _currentSessionData = SessionDataAttribute;

                CustomSessionMessage customSessionMessage = new CustomSessionMessage()
                {
                    UserID = Settings.USER_ID,
                    SessionID = Settings.SESSION_ID,
                    CustomSessionStart = _currentSessionTime,
                    CustomSessionData = _currentSessionData
                };

                string jsonContent = JsonConvert.SerializeObject(customSessionMessage);
                // The folder from InitializeCustomSession must exist, otherwise File.WriteAllText
                // throws DirectoryNotFoundException.
                File.WriteAllText(_currenctCustomSessionFile, jsonContent);
            }
            else
            {
                Debug.Log("There is already running custom session");
            }
        }

        public void UpdateCustomSessionPersistence(float sessionTime)
        {
            if(_isACustomSessionStart)
            {
                // Each update writes the whole message again, replacing the file's contents
                // instead of appending to them.
                CustomSessionMessage customSessionMessage = new CustomSessionMessage()
                {
                    UserID = Settings.USER_ID,
                    SessionID = Settings.SESSION_ID,
                    CustomSessionStart = _currentSessionTime,
                    CustomSessionData = _currentSessionData,
                    CustomSessionTime = sessionTime
                };

                string jsonContent = JsonConvert.SerializeObject(customSessionMessage);
                File.WriteAllText(_currenctCustomSessionFile, jsonContent);
            }
            else
            {
                Debug.Log("There is no running custom session");
            }
        }

        public void StopCurrentCustomSession()
        {
            if(_isACustomSessionStart)
            {
                // Only the flag is cleared: the file stays on disk with its last written time, and
                // the data remains until the next start.
                _isACustomSessionStart = false;
            }
            else
            {
                Debug.Log("There is no running custom session");
            }
        }

        public bool GetCustomSessionStatus()
        {
            return _isACustomSessionStart;
        }
    }
}
