/*
 * Lives on a persistent scene object and triggers the stored refresh callback every three seconds
 * of scaled game time, and also each time the app pauses, resumes or changes focus. Init stores
 * the callback and starts the polling loop; calling it again starts a second loop.
 */
using Renvetra.Framework.Pattern;
using System;
using System.Collections;
using UnityEngine;

namespace Renvetra.Framework.Connectivity
{
    public class ConnectivityUpdater : PersistentSingletonBehaviour<ConnectivityUpdater>
    {
        private Action _refreshCallback;

        public ConnectivityUpdater()
        {

        }

        public void Init(Action callback)
        {
            _refreshCallback = callback;

            StartCoroutine(CheckStatus());
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (_refreshCallback != null)
            {
                _refreshCallback();
            }
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (_refreshCallback != null)
            {
                _refreshCallback();
            }
        }

        private IEnumerator CheckStatus()
        {
            while (true)
            {
                // WaitForSeconds follows Time.timeScale, so a timeScale of zero halts polling
                // until it is raised again.
                yield return new WaitForSeconds(3f);

                if (_refreshCallback != null)
                {
                    _refreshCallback();
                }
            }
        }
    }
}
