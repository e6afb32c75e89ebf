/*
 * Base for purchasing back ends. The public entry points Init, PurchaseItem and
 * RestoreAllPurchasedItem set State and the purchase mode, record the step with the tracker, and
 * then call the matching abstract vendor hook. A subclass reports outcomes through the protected
 * callbacks, which update the shared item list, track the result, set State and notify the
 * handler. Init must run first, because the other methods use the handler, tracker and config it
 * stores.
 */
using Renvetra.Framework.Purchasing.Config;
using Renvetra.Framework.Purchasing.Item;
using System.Collections.Generic;

namespace Renvetra.Framework.Purchasing.Integrator
{
    public abstract class PurchasingIntegrator
    {
        public PurchasingState State { get; private set; }

        protected IPurchasingHandler _handler;
        /// <summary>
        /// Set by the entry points and reported with each purchase success, so a success is
        /// attributed to a normal purchase or a restore according to whichever call came last.
        /// </summary>
        protected PurchasingMode _mode;
        protected PurchasingTracker _tracker;

        protected PurchasingConfig _config;

        /// <summary>
        /// Reference to all Purchase Item
        /// </summary>
        protected List<PurchasingItem> _items = new List<PurchasingItem>();

        protected PurchasingIntegrator()
        {

        }

        public void Init(IPurchasingHandler handler, PurchasingTracker tracker, PurchasingConfig config, PurchasingItem[] items)
        {
            State = PurchasingState.Initializing;

            _handler = handler;
            _tracker = tracker;
            _config = config;

            _mode = PurchasingMode.Pending;

            // Items are appended, so calling Init twice keeps duplicates, and GetItem returns the
            // first copy.
            _items.AddRange(items);

            // The vendor hook runs last, after the handler, tracker, config and items are stored,
            // because its callbacks use them.
            Init(items);
        }

        /// <summary>
        /// Purchase Item with AGT Purchasing
        /// </summary>
        public void PurchaseItem(PurchasingItem purchaseItem)
        {
            State = PurchasingState.Purchasing;
            _mode = PurchasingMode.Normal;

            _tracker.TrackPurchase(PurchasingProcess.Purchase, purchaseItem);

            Purchase(purchaseItem.Definition.IapID);
        }

        /// <summary>
        /// Perform restore purchase that has been purchased by this account
        /// </summary>
        public void RestoreAllPurchasedItem()
        {
            State = PurchasingState.RestoringPurchase;
            _mode = PurchasingMode.Restore;

            _tracker.Track(PurchasingProcess.RestorePurchase);

            RestorePurchase();
        }

        #region INTEGRATOR CALLBACK

        protected virtual void InitializeSuccess(Dictionary<string, PurchasingItemMetadata> metadata)
        {
            State = PurchasingState.ReadyToPurchase;

            // Update item metadata
            foreach (KeyValuePair<string, PurchasingItemMetadata> item in metadata)
            {
                // GetItem returns null for a key with no matching item, so metadata for an unknown
                // id throws NullReferenceException here.
                GetItem(item.Key).SetMetadata(item.Value);
            }

            // A fresh array is handed to the tracker and the handler, so adding or removing
            // entries in it leaves the internal list unchanged.
            PurchasingItem[] items = _items.ToArray();

            _tracker.TrackInitialize(PurchasingProcess.InitializeSuccess, items);

            _handler.OnInitializeSuccess(items);
        }

        protected virtual void InitializeFailed(string failureReason)
        {
            State = PurchasingState.InitializeFailed;

            // Only the reason is tracked on failure; no item list is passed.
            _tracker.TrackInitialize(PurchasingProcess.InitializeFailed, null, failureReason);

            _handler.OnInitializeFailed(failureReason);
        }

        protected virtual void PurchaseSuccess(string iapID, PurchasingItemTransaction transaction)
        {
            State = PurchasingState.ReadyToPurchase;

            PurchasingItem item = GetItem(iapID);
            item.SetTransaction(transaction);

            // The mode's name is passed as the extra tracking value, where failures pass the
            // reason instead.
            _tracker.TrackPurchase(PurchasingProcess.PurchaseSuccess, item, _mode.ToString());

            _handler.OnPurchaseSuccess(item, _mode);
        }

        protected virtual void PurchaseFailed(string iapID, string failureReason)
        {
            State = PurchasingState.ReadyToPurchase;

            PurchasingItem item = GetItem(iapID);

            _tracker.TrackPurchase(PurchasingProcess.PurchaseFailed, item, failureReason);

            _handler.OnPurchaseFailed(item, failureReason);
        }

        /// <summary>
        /// Overload for failures that still carry a transaction; the transaction is stored on the
        /// item before the handler sees it.
        /// </summary>
        protected virtual void PurchaseFailed(string iapID, string failureReason, PurchasingItemTransaction transaction)
        {
             State = PurchasingState.ReadyToPurchase;

            PurchasingItem item = GetItem(iapID);
            item.SetTransaction(transaction);

            _tracker.TrackPurchase(PurchasingProcess.PurchaseFailed, item, failureReason);

            _handler.OnPurchaseFailed(item, failureReason);
        }

        protected virtual PurchasingItem GetItem(string iapID)
        {
            // List.Find returns the first item whose IapID matches, or null if there is none.
            return _items.Find(i => i.Definition.IapID == iapID);
        }
        #endregion

        #region INTEGRATOR
        /// <summary>
        /// Initialize certain IAP vendor
        /// </summary>
        protected abstract void Init(PurchasingItem[] purchaseItems);

        /// <summary>
        /// Perform purchase to the target vendor based on its product_id
        /// </summary>
        protected abstract void Purchase(string iapID);

        /// <summary>
        /// Perform restore purchaseed item from vendor
        /// </summary>
        protected abstract void RestorePurchase();
        #endregion


    }
}
