/*
 * Debug component that can initialise connectivity and log every state change; Start calls only
 * InitDebug.
 */
using UnityEngine;

namespace Renvetra.Framework.Connectivity.Example
{
    /// <summary>
    /// Use this for debug
    /// </summary>
    public class ConnectivityExample : MonoBehaviour
    {
        void Start()
        {
            InitDebug();
        }

        private void InitDebug()
        {
        }

        private void Init()
        {
            Core.AGT.Connectivity.Init();

            // Subscribing after Init means any state set during Init's first refresh is not logged
            // here.
            Core.AGT.Connectivity.OnConnectivityStateChanged += OnConnectivityStateChanged;
        }

        private void OnConnectivityStateChanged(ConnectivityState state)
        {
            Debug.Log("State Changed : " + state);
        }
    }
}
