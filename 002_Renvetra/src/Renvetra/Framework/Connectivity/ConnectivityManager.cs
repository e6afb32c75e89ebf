/*
 * Keeps the app's current connectivity state and raises OnConnectivityStateChanged whenever it
 * changes. Init runs once: it creates the platform handler, gives RefreshConnectivityState to the
 * persistent updater as its polling callback, gives SetConnectivityState to the debug hook, then
 * refreshes once. Each refresh asks the handler and forwards only a differing state, so
 * subscribers see transitions rather than repeated polls.
 */
using Renvetra.Framework.Core;
using Renvetra.Framework.Pattern;

namespace Renvetra.Framework.Connectivity
{
    public class ConnectivityManager : BaseManager<ConnectivityManager>
    {
        private ConnectivityDebug _debug;
        private ConnectivityHandler _handler;
        private ConnectivityUpdater _updater;

        private ConnectivityState _state;
        public bool IsConnected { get { return _state == ConnectivityState.Connected; } }
        public ConnectivityState State { get { return _state; } }

        public event OnConnectivityStateChange OnConnectivityStateChanged;

        private bool _isInitailized;

        public ConnectivityManager()
        {

        }

        public void Init()
        {
            // A second call is ignored, so this method starts the updater's polling loop only
            // once.
            if (_isInitailized == false)
            {
                _isInitailized = true;

                _handler = new ConnectivityHandler();
                _updater = PersistentSingletonBehaviour<ConnectivityUpdater>.Instance;

                _updater.Init(RefreshConnectivityState);

                _debug = new ConnectivityDebug();
                _debug.Init(SetConnectivityState);

                RefreshConnectivityState();
            }
        }

        private void SetConnectivityState(ConnectivityState state)
        {
            Log(PackageType.Connectivity, "Connectivity Status Updated to " + state);

            // Logging happens on every call, but subscribers are notified only on a real
            // transition.
            if (_state != state)
            {
                _state = state;

                if (OnConnectivityStateChanged != null)
                {
                    OnConnectivityStateChanged(_state);
                }
            }
        }

        private void RefreshConnectivityState()
        {
            ConnectivityState state = _handler.IsConnectedToNetwork() ? ConnectivityState.Connected : ConnectivityState.NotConnected;

            if (_state != state)
            {
                SetConnectivityState(state);
            }
        }
    }
}
