namespace Renvetra.Framework.Purchasing.Item
{

	/// <summary>
	/// Purchasing item type as decleared on Unity IAP 
	/// </summary>
	public enum PurchasingItemType
	{
        /// <summary>
        /// A consumable product, which can be purchased multiple times. For example, in-game currency
        /// </summary>
		Consumable = 0,

        /// <summary>
        /// A product that can be purchased only once. For example, weapon upgrade
        /// </summary>
		NonConsumable = 1,

        /// <summary>
        /// A subscription product
        /// </summary>
		Subscription = 2
	}
}
