using Renvetra.Framework.Purchasing.Item;

namespace Renvetra.Framework.Purchasing
{

	/// <summary>
	/// Unified interface for handling purchase service SDK vendor
	/// </summary>
	public interface IPurchasingHandler
	{
		/// <summary>
		/// Invoked on purchasing manager initialization success
		/// </summary>
		/// <param name="items">Collection of initialized items</param>
		void OnInitializeSuccess(PurchasingItem[] items);

		/// <summary>
		/// Invoked on purchasing manager initialization failed
		/// </summary>
		/// <param name="failureReason">Failure reason for initialization process</param>
		void OnInitializeFailed(string failureReason);

		/// <summary>
		/// Invoked on purchasing process success
		/// </summary>
		/// <param name="purchaseItem">Item that has successfully purchased</param>
		void OnPurchaseSuccess(PurchasingItem purchaseItem, PurchasingMode mode);

		/// <summary>
		/// Invoked on purchasing process failed
		/// </summary>
		/// <param name="purchaseItem">Item that has failed to purchased</param>
		/// <param name="failureReason">Failure reason for purchasing process</param>
		void OnPurchaseFailed(PurchasingItem purchaseItem, string failureReason);
	}
}
