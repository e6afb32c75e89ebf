/*
 * Models one in-app purchase item in three parts: a definition with IAP id and item type that
 * cannot change after construction, store metadata such as title and price that can, and the last
 * transaction id and receipt. PurchasingItem creates one instance of each part in its constructor,
 * so none is null. Its setters copy values into those instances instead of replacing them, so
 * references handed out earlier see each update.
 */
using System;

namespace Renvetra.Framework.Purchasing.Item
{
    [Serializable]
    public class PurchasingItem
    {
        /// <summary>
        /// Copies the id and type into a new definition, so the item does not share the caller's
        /// definition object.
        /// </summary>
        public PurchasingItem(PurchasingItemDefinition definition) : this(definition.IapID, definition.Type) { }

        public PurchasingItem(string iapID, PurchasingItemType type)
        {
            Definition = new PurchasingItemDefinition(iapID, type);
            Metadata = new PurchasingItemMetadata();
            Transaction = new PurchasingItemTransaction();
        }

        /// <summary>
        /// Starts false, and only the string overload of SetMetadata sets it, marking that store
        /// data arrived for this item.
        /// </summary>
        public bool IsAvailable{ get; private set; }
        public PurchasingItemDefinition Definition { get; private set; }
        public PurchasingItemMetadata Metadata { get; private set; }
        public PurchasingItemTransaction Transaction { get; private set; }

        #region SetData
        public void SetMetadata(PurchasingItemMetadata metadata)
        {
            // Copies the fields but leaves IsAvailable as it was.
            Metadata.SetMetadata(metadata);
        }

        public void SetMetadata(string title, string description, string currency, string priceString, decimal priceValue)
        {
            IsAvailable = true;
            Metadata.SetMetadata(title, description, currency, priceString, priceValue);
        }

        public void SetTransaction(string transactionID, string receipt)
        {
            Transaction.SetTransaction(transactionID, receipt);
        }

        public void SetTransaction(PurchasingItemTransaction transaction)
        {
            // Overwrites the stored transaction in place; an empty PurchasingItemTransaction sets
            // both id and receipt to null.
            Transaction.SetTransaction(transaction);
        }
        #endregion
    }
}

namespace Renvetra.Framework.Purchasing.Item
{
    [Serializable]
    public class PurchasingItemDefinition
    {
        public PurchasingItemDefinition(string iapID, PurchasingItemType type)
        {
            IapID = iapID;
            Type = type;
        }

        public string IapID { get; private set; }
        public PurchasingItemType Type { get; private set; }
    }
}

namespace Renvetra.Framework.Purchasing.Item
{
    [Serializable]
    public class PurchasingItemMetadata
    {
        public PurchasingItemMetadata() { }

        public PurchasingItemMetadata(string title, string description, string currency, string priceString, decimal priceValue)
        {
            SetMetadata(title, description, currency, priceString, priceValue);
        }

        /// <summary>
        /// The setters are public, so any holder of an item's Metadata can change these values
        /// directly.
        /// </summary>
        public string Title { get; set; }
        public string Description { get; set; }
        public string Currency { get; set; }
        public string PriceString { get; set; }
        public decimal PriceValue { get; set; }

        #region SetData
        public void SetMetadata(PurchasingItemMetadata metadata)
        {
            // Reading the fields of a null argument throws NullReferenceException.
            SetMetadata(metadata.Title, metadata.Description, metadata.Currency, metadata.PriceString, metadata.PriceValue);
        }

        public void SetMetadata(string title, string description, string currency, string priceString, decimal priceValue)
        {
            Title = title;
            Description = description;
            Currency = currency;
            PriceString = priceString;
            PriceValue = priceValue;
        }
        #endregion
    }
}

namespace Renvetra.Framework.Purchasing.Item
{
    [Serializable]
    public class PurchasingItemTransaction
    {
        public PurchasingItemTransaction() { }

        public PurchasingItemTransaction(string transactionID, string receipt)
        {
            SetTransaction(transactionID, receipt);
        }

        /// <summary>
        /// Both stay null until SetTransaction runs, because the parameterless constructor sets
        /// nothing.
        /// </summary>
        public string TransactionID { get; private set; }
        public string Receipt { get; private set; }

        #region SetData
        public void SetTransaction(string transactionID, string receipt)
        {
            TransactionID = transactionID;
            Receipt = receipt;
        }

        public void SetTransaction(PurchasingItemTransaction transaction)
        {
            // Copies the two strings, so later changes made to the source object do not reach this
            // one.
            TransactionID = transaction.TransactionID;
            Receipt = transaction.Receipt;
        }
        #endregion
    }
}
