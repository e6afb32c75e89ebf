namespace Renvetra.Framework.Purchasing.Integrator
{

	/// <summary>
	/// Purchasing service vendor used by the integrator
	/// </summary>
	public enum Vendor
	{
		/// <summary>
		/// Explicit zero makes this the default vendor for an unset field.
		/// </summary>
		UnityPurchasing = 0
	}
}
