/*
 * Keeps analytics running for the whole app on a GameObject that survives scene loads. It
 * schedules periodic saves of session, event and custom session data plus periodic uploads. It
 * tracks session and custom session time from frame updates and flushes everything when the app
 * pauses or quits.
 */
using Renvetra.Topaz.Unity.Analytics.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Renvetra.Topaz.Unity.Managers
{
    public class AnalyticsManagerObject : MonoBehaviour
    {
        bool _isPaused = false;
        float _sessionTime = 0, _customSessionTime = 0;

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            // InvokeRepeating finds methods by name string, so renaming UpdateSessionFile or the
            // others stops them running without a compile error.
            InvokeRepeating("UpdateSessionFile", Settings.FILE_SESSION_SAVE_DELAY, Settings.FILE_SESSION_SAVE_INTERVAL);
            InvokeRepeating("UpdateBufferFile", Settings.FILE_EVENT_SAVE_DELAY, Settings.FILE_EVENT_SAVE_INTERVAL);
            InvokeRepeating("UpdateCustomSessionFile", Settings.FILE_CUSTOM_SESSION_SAVE_DELAY, Settings.FILE_CUSTOM_SESSION_SAVE_INTERVAL);
            InvokeRepeating("SendDataToServer", Settings.HTTP_SEND_DELAY, Settings.HTTP_SEND_INTERVAL);
        }

        void Update()
        {
            if (!_isPaused)
            {
                // Copies Time.time rather than summing, so the session time is seconds since
                // startup; while paused it simply stops being refreshed.
                _sessionTime = Time.time;

                if (AnalyticsManager.CustomSession.GetCustomSessionStatus())
                {
                    // Custom time grows only while a custom session is active and the app has
                    // focus, and resets to 0 as soon as none is active.
                    _customSessionTime += Time.deltaTime;
                }

                else _customSessionTime = 0;
            }
        }

        void OnLevelWasLoaded(int level)
        {
            AnalyticsManager.SendSceneChange(SceneManager.GetActiveScene().name);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            _isPaused = !hasFocus;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            _isPaused = pauseStatus;
            UpdateSessionFile();
            UpdateBufferFile();
            UpdateCustomSessionFile();
        }

        void OnApplicationQuit()
        {
            UpdateSessionFile();
            UpdateBufferFile();
            UpdateCustomSessionFile();
            // Files are flushed before TerimnateSession, and CancelInvoke runs last to stop the
            // repeating saves and sends.
            AnalyticsManager.SessionManager.TerimnateSession();
            CancelInvoke();
        }

        void UpdateSessionFile()
        {
            AnalyticsManager.SessionManager.UpdateSessionPersistence(_sessionTime);
        }

        void UpdateBufferFile()
        {
            AnalyticsManager.EventPool.SaveEventPool();
        }

        void SendDataToServer()
        {
            AnalyticsManager.SendDataToServer();
        }

        void UpdateCustomSessionFile()
        {
            if (AnalyticsManager.CustomSession.GetCustomSessionStatus())
            {
                AnalyticsManager.CustomSession.UpdateCustomSessionPersistence(_customSessionTime);
            }
        }
    }
}
