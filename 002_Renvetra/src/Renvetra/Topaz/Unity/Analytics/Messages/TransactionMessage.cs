/*
 * Purchase record filled by UserPurchaseManager. The value is a decimal, so amounts like 2.50 are
 * held exactly, and ItemsBought lists ItemPurchase name and integer quantity pairs.
 */
using System;
using System.Collections.Generic;

namespace Renvetra.Topaz.Unity.Analytics.Messages
{
    public class TransactionMessage
    {
        public string UserID { get; set; }
        public string SessionID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal TransactionValue { get; set; }
        public List<ItemPurchase> ItemsBought { get; set; }
        public DateTime TransactionTime { get; set; }
        public string PaymentChannel { get; set; }
    }

    public class ItemPurchase
    {
        public string ItemName { get; set; }
        public int ItemQty { get; set; }
    }
}
