namespace Renvetra.Framework.Purchasing
{

	/// <summary>
	/// Purchasing Mode, indicates how the purchase was handled
	/// </summary>
	public enum PurchasingMode
	{
		/// <summary>
		/// Normal is zero, so a default-valued mode reads as Normal.
		/// </summary>
		Normal = 0,
		Pending,
		Restore
	}
}
