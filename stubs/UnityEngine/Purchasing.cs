// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security; the package is not on this machine): a store
// that lists the registered products and answers every purchase unpaid unless a test sets
// UnityPurchasing.StoreAnswersPaid; paid purchases carry a signed receipt that CrossPlatformValidator checks.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    /// The unified receipt the store hands out, read back with JsonUtility.
    [Serializable]
    public class UnifiedReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            // Gives a new module on every call, where Unity returns one shared instance.
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();
        readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>()
        {
            // Any T is cast to the Google Play configuration, so asking for another store's
            // configuration interface throws InvalidCastException here, unlike Unity, which hands
            // out each store's own configuration.
            return (T)(object)_googlePlay;
        }

        /// A product id given twice is listed once, as the store does.
        public void AddProduct(string id, ProductType type)
        {
            if (!ProductIds.Contains(id))
            {
                ProductIds.Add(id);
            }
        }

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            // The stand-in store signs with its own key (the one GooglePlayTangle holds), so the key is not kept.
            public void SetPublicKey(string key)
            {
            }
        }
    }

    public static class UnityPurchasing
    {
        /// Test switch: when true the store takes the payment and issues a receipt; otherwise every purchase
        /// is declined. Only tests set it.
        public static bool StoreAnswersPaid;

        /// The key the stand-in store signs receipts with; GooglePlayTangle.Data() returns these bytes.
        internal const string SigningKey = "stand-in GooglePlay signing key";

        /// Answers at once: the registered products, each priced "$0.99".
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.ProductIds.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new Product[builder.ProductIds.Count];
            for (int i = 0; i < products.Length; i++)
            {
                string id = builder.ProductIds[i];
                products[i] = new Product
                {
                    definition = new ProductDefinition(id),
                    metadata = new ProductMetadata
                    {
                        localizedTitle = id,
                        localizedDescription = id,
                        isoCurrencyCode = "USD",
                        localizedPriceString = "$0.99",
                        localizedPrice = 0.99m
                    }
                };
            }
            var controller = new StoreController(listener, products);
            listener.OnInitialized(controller, controller);
        }

        class StoreController : IStoreController, IExtensionProvider
        {
            readonly IStoreListener _listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, Product[] all)
            {
                _listener = listener;
                products = new ProductCollection { all = all };
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogWarning("Unity IAP: trying to purchase a null product");
                    return;
                }
                if (!StoreAnswersPaid)
                {
                    Debug.Log("Unity IAP: payment declined for " + product.definition.id);
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                string transactionId = Guid.NewGuid().ToString();
                string json = new JObject
                {
                    ["orderId"] = transactionId,
                    ["packageName"] = Application.identifier,
                    ["productId"] = product.definition.id,
                    ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["purchaseState"] = 0,
                    ["purchaseToken"] = Guid.NewGuid().ToString("N")
                }.ToString(Newtonsoft.Json.Formatting.None);
                string payload = new JObject
                {
                    ["json"] = json,
                    ["signature"] = CrossPlatformValidator.Sign(Encoding.UTF8.GetBytes(SigningKey), json)
                }.ToString(Newtonsoft.Json.Formatting.None);
                product.transactionID = transactionId;
                product.receipt = new JObject
                {
                    ["Store"] = "GooglePlay",
                    ["TransactionID"] = transactionId,
                    ["Payload"] = payload
                }.ToString(Newtonsoft.Json.Formatting.None);
                // The Complete or Pending answer is ignored here, while Unity IAP keeps a Pending
                // purchase open and delivers it again until the app confirms it.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Carries only the product and transaction ids, while Unity's receipt interface also has
    /// purchaseDate.
    /// </summary>
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    /// Checks a unified receipt: GooglePlay store, payload signed with the Google Play tangle's key, issued
    /// for this app, and the same transaction id inside and out. Anything else throws IAPSecurityException.
    public class CrossPlatformValidator
    {
        readonly byte[] _googleKey;
        readonly string _appId;

        /// <summary>
        /// The Apple root certificate is not kept, so an App Store receipt fails as an unsupported
        /// store here, while Unity's validator checks it against that certificate.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _googleKey = googlePublicKey;
            _appId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var receipt = JObject.Parse(unityIAPReceipt);
                if ((string)receipt["Store"] != "GooglePlay")
                {
                    throw new IAPSecurityException("Store not supported");
                }
                var payload = JObject.Parse((string)receipt["Payload"]);
                string json = (string)payload["json"];
                if (_googleKey == null || _googleKey.Length == 0 || json == null || (string)payload["signature"] != Sign(_googleKey, json))
                {
                    throw new IAPSecurityException("Invalid signature");
                }
                var data = JObject.Parse(json);
                if ((string)data["packageName"] != _appId || (string)data["orderId"] != (string)receipt["TransactionID"])
                {
                    throw new IAPSecurityException("Receipt not issued for this app or transaction");
                }
                return new IPurchaseReceipt[] { new GooglePlayReceipt((string)data["productId"], (string)data["orderId"]) };
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }

        internal static string Sign(byte[] key, string json)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
            }
        }

        class GooglePlayReceipt : IPurchaseReceipt
        {
            public string productID { get; private set; }
            public string transactionID { get; private set; }

            public GooglePlayReceipt(string productId, string transactionId)
            {
                productID = productId;
                transactionID = transactionId;
            }
        }
    }
}
