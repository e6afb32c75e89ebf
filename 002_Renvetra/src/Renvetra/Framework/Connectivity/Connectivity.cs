using System;

namespace Renvetra.Framework.Connectivity
{

	public enum ConnectivityState
	{
		/// <summary>
		/// Zero, so an unassigned state reads as NotInitialized rather than Connected or
		/// NotConnected.
		/// </summary>
		NotInitialized = 0,
		Connected,
		NotConnected
	}

	/// <summary>
	/// Delegate indicating connectivity state has changed.
	/// It also indicate the first time we can get the state of the connection.
	/// This will also imply on initialization of connectivity
	/// </summary>
	/// <param name="isConnected">Determine if we are connected or not</param>
	public delegate void OnConnectivityStateChange(ConnectivityState isConnected);
}
