/*
 * Builds one TransactionMessage for a purchase. A constructor fixes the currency, value, optional
 * payment channel, current local time and the current Settings user and session IDs. AddItem then
 * appends bought items, and GetTransactionData hands the message on.
 */
using System.Collections.Generic;
using Renvetra.Topaz.Unity.Analytics.Messages;
using System;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class UserPurchaseManager
    {

        TransactionMessage _transactionData;

        public UserPurchaseManager(string currencyCode, decimal transactionValue, string paymentChannel)
        {
            _transactionData = new TransactionMessage()
            {
                UserID = Settings.USER_ID,
                SessionID = Settings.SESSION_ID,
                CurrencyCode = currencyCode,
                TransactionValue = transactionValue,
                PaymentChannel = paymentChannel,
                TransactionTime = DateTime.Now,
                ItemsBought = new List<ItemPurchase>()
            };
        }

        /// <summary>
        /// Variant without a payment channel, so PaymentChannel stays null.
        /// </summary>
        public UserPurchaseManager(string currencyCode, decimal transactionValue)
        {
            _transactionData = new TransactionMessage()
            {
                UserID = Settings.USER_ID,
                SessionID = Settings.SESSION_ID,
                CurrencyCode = currencyCode,
                TransactionValue = transactionValue,
                PaymentChannel = null,
                TransactionTime = DateTime.Now,
                ItemsBought = new List<ItemPurchase>()
            };
        }

        /// <summary>
        /// Each call appends a new entry, so adding the same item name twice gives two rows rather
        /// than a summed quantity.
        /// </summary>
        public void AddItem(string itemName, int itemQty)
        {
            _transactionData.ItemsBought.Add(new ItemPurchase()
            {
                ItemName = itemName,
                ItemQty = itemQty
            });
        }

        /// <summary>
        /// Returns the live instance, not a copy, so later AddItem calls still change it.
        /// </summary>
        public TransactionMessage GetTransactionData()
        {
            return _transactionData;
        }

    }
}
