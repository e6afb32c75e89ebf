/*
 * Holds a debug hook that receives the manager's item list at initialization and keeps no state.
 */
using Renvetra.Framework.Purchasing.Item;
using UnityEngine;

namespace Renvetra.Framework.Purchasing
{
    public class PurchasingDebug
    {
        public PurchasingDebug() { }

        public void Init(PurchasingItem[] items)
        {
            
        }
    }
}
