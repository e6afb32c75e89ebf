namespace Renvetra.Framework.Purchasing
{

	/// <summary>
	/// Indicate the stage of purchasing process
	/// </summary>
	public enum PurchasingProcess
	{
		/// <summary>
		/// Implicit numbering: inserting a member renumbers every later stage.
		/// </summary>
		Initialize = 0,
		InitializeSuccess,
		InitializeFailed,
		Purchase,
		PurchaseSuccess,
		PurchaseFailed,
		RestorePurchase
	}
}
