/*
 * Receives the ConnectivityManager's state setter through Init, which does nothing with it.
 */
using System;

namespace Renvetra.Framework.Connectivity
{
    public class ConnectivityDebug
    {
        public ConnectivityDebug()
        {

        }

        public void Init(Action<ConnectivityState> stateSetter)
        {
        }
    }
}
