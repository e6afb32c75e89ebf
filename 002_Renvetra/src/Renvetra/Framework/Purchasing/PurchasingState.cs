namespace Renvetra.Framework.Purchasing
{

	/// <summary>
	/// Indicate the state of purchasing manager
	/// </summary>
	public enum PurchasingState
	{
		/// <summary>
		/// Zero, so a default-valued state reads as NotInitialized.
		/// </summary>
		NotInitialized = 0,
		Initializing,
		InitializeFailed,
		ReadyToPurchase,
		Purchasing,
		RestoringPurchase,
	}
}
