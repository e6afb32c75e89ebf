/*
 * Demo purchasing client that fetches the purchasing manager on Start. It implements the handler
 * callbacks by logging results and adding 100 gold for each successful purchase.
 */
using Renvetra.Framework.Purchasing.Item;
using UnityEngine;

namespace Renvetra.Framework.Purchasing.Example
{
    /// <summary>
    /// This is a demo to show how IAP in AGT work
    /// </summary>
    public class PurchasingExample : MonoBehaviour, IPurchasingHandler
    {
        private PurchasingManager iap;
        private int gold;

        private void Start()
        {
            iap = Core.AGT.Purchasing;
            InitDebug();
        }

        private void InitDebug()
        {
        }

        #region CALLBACK
        /// <summary>
        /// The callbacks are explicit interface implementations, so they can be reached only
        /// through an IPurchasingHandler reference.
        /// </summary>
        void IPurchasingHandler.OnInitializeSuccess(PurchasingItem[] items)
        {
            Debug.Log("IAP Initialize Success");
        }

        void IPurchasingHandler.OnInitializeFailed(string failureReason)
        {
            Debug.Log("IAP Initialize Failed, Reason: " + failureReason);
        }

        void IPurchasingHandler.OnPurchaseSuccess(PurchasingItem purchaseItem, PurchasingMode mode)
        {
            // The credit is the same for every item and every mode passed in, including restores.
            gold += 100;
            Debug.Log("IAP Purchase Success");
        }

        void IPurchasingHandler.OnPurchaseFailed(PurchasingItem purchaseItem, string failureReason)
        {
            Debug.Log("IAP Purchase Failed, Reason : " + failureReason);
        }
        #endregion
    }
}
