/*
 * Connects the purchasing framework to Unity IAP. Init registers every configured item with a
 * ConfigurationBuilder and starts UnityPurchasing. Unity IAP then answers through the
 * IStoreListener members. These keep the store controller, turn store product data into
 * PurchasingItemMetadata keyed by IAP id, and pass the outcome of initialization and of each
 * purchase to the inherited InitializeSuccess, InitializeFailed, PurchaseSuccess and
 * PurchaseFailed. Purchases can start only once OnInitialized has stored the controller.
 */
using Renvetra.Framework.Core;
using Renvetra.Framework.Purchasing.Item;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Renvetra.Framework.Purchasing.Integrator
{
    public class UnityPurchasingIntegrator : PurchasingIntegrator, IStoreListener
    {
        IStoreController _storeController;
        IExtensionProvider _storeExtension;

        ConfigurationBuilder _configurationBuilder;

        Product _currentProduct;

        public UnityPurchasingIntegrator() : base()
        {

        }

        protected override void Init(PurchasingItem[] purchaseItems)
        {
            var standardModule = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(standardModule);

            var googlePlayConfig = builder.Configure<IGooglePlayConfiguration>();
            // Hands the Google Play public key from the purchasing config to Unity IAP's Google
            // Play settings.
            googlePlayConfig.SetPublicKey(_config.data.android.googlePublishingKey);

            for (int i = 0; i < purchaseItems.Length; i++)
            {
                // Each item's IAP id becomes the store product id, so later lookups by
                // definition.id must match these ids exactly.
                builder.AddProduct(purchaseItems[i].Definition.IapID, GetProductType(purchaseItems[i].Definition.Type));
            }

            // Initialization is asynchronous: the result arrives later through OnInitialized or
            // OnInitializeFailed on this object.
            UnityPurchasing.Initialize(this, builder);
        }

        protected override void Purchase(string iapID)
        {
            // Until OnInitialized has run, the controller is null and the request is dropped
            // without any callback.
            if (_storeController != null)
            {
                _storeController.InitiatePurchase(GetProduct(iapID));
            }
        }

        protected override void RestorePurchase()
        {

        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _storeExtension = extensions;

            Product[] products = _storeController.products.all;

            Dictionary<string, PurchasingItemMetadata> metadata = new Dictionary<string, PurchasingItemMetadata>();
            for (int i = 0; i < products.Length; i++)
            {
                ProductMetadata productMetadata = products[i].metadata;
                PurchasingItemMetadata purchasingMetadata = new PurchasingItemMetadata(productMetadata.localizedTitle, productMetadata.localizedDescription, productMetadata.isoCurrencyCode, productMetadata.localizedPriceString, productMetadata.localizedPrice);

                // Keyed by the store product id, which is the IapID registered in Init;
                // Dictionary.Add throws if the same id appears twice.
                metadata.Add(products[i].definition.id, purchasingMetadata);
            }

            InitializeSuccess(metadata);
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            InitializeFailed(error.ToString());
        }

        /// <summary>
        /// Unity IAP reports cancelled or failed payments here, and the name of the reason value
        /// becomes the failure message.
        /// </summary>
        void IStoreListener.OnPurchaseFailed(Product p, PurchaseFailureReason reason)
        {
            // A failed payment carries no transaction; the empty one replaces the item's previous receipt.
            PurchaseFailed(p.definition.id, reason.ToString(), new PurchasingItemTransaction());
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            bool success = true;
            
            // Validate purchase
            CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            // CrossPlatformValidator checks the receipt against the Google Play and Apple key data
            // and the app identifier. Validate throws IAPSecurityException for a receipt that
            // fails, which turns success to false.
            try
            {
                var result = validator.Validate(e.purchasedProduct.receipt);
            }
            catch (IAPSecurityException)
            {
                success = false;
            }

            // The transaction id and receipt are recorded in both outcomes, so a rejected receipt
            // still reaches the failure report.
            PurchasingItemTransaction transaction = new PurchasingItemTransaction(product.transactionID, product.receipt);

            if (success)
            {
                PurchaseSuccess(product.definition.id, transaction);
            }
            else
            {
                // A failed receipt check is reported with a fixed reason string instead of a store
                // failure reason.
                PurchaseFailed(product.definition.id, "IapSecurityException", transaction);
            }

            // Complete is returned in both branches, which tells Unity IAP that no later
            // confirmation of this purchase will follow.
            return PurchaseProcessingResult.Complete;
        }

        //UTIL
        Product GetProduct(string iapID)
        {
            // Linear scan over all store products; returns null when the id is unknown or the
            // store is not initialized yet.
            if (_storeController != null)
            {
                Product[] products = _storeController.products.all;
                for (int i = 0; i < products.Length; i++)
                {
                    if (products[i].definition.id == iapID)
                    {
                        return products[i];
                    }
                }
            }

            return null;
        }

        ProductType GetProductType(PurchasingItemType type)
        {
            switch (type)
            {
                case PurchasingItemType.Consumable:
                    return ProductType.Consumable;
                case PurchasingItemType.NonConsumable:
                    return ProductType.NonConsumable;
                case PurchasingItemType.Subscription:
                    return ProductType.Subscription;
                default:
                    // Any other item type falls back to Consumable.
                    return ProductType.Consumable;
            }
        }
    }
}
