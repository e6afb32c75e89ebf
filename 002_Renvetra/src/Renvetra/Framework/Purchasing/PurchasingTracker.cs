/*
 * Writes purchasing progress to the log through AGT.Log, tagged as purchasing entries. Each line
 * starts with the process's string form, adds " Message:" text only when a non-empty message is
 * given, and names items by IAP id.
 */
using Renvetra.Framework.Core;
using Renvetra.Framework.Purchasing.Item;

namespace Renvetra.Framework.Purchasing
{
    public class PurchasingTracker
    {
        private static readonly string TRACK_EVENT = "agt.purchasing.";

        public PurchasingTracker()
        {
        }

        public void Init()
        {

        }

        public void Track(PurchasingProcess process)
        {
            AGT.Log(PackageType.Purchasing, process.ToString());
        }

        public void TrackPurchase(PurchasingProcess process, PurchasingItem item, string message = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                AGT.Log(PackageType.Purchasing, process.ToString() +" Item:"+item.Definition.IapID);
            }
            else
            {
                AGT.Log(PackageType.Purchasing, process.ToString() + " Message:"+message+ " Item:" + item.Definition.IapID);
            }
        }

        /// <summary>
        /// For a process whose string form is P and items with ids a and b, three lines are logged:
        /// P, then P Item:a, then P Item:b. A null array logs only the first line.
        /// </summary>
        public void TrackInitialize(PurchasingProcess process, PurchasingItem[] items, string message = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                AGT.Log(PackageType.Purchasing, process.ToString());
            }
            else
            {
                AGT.Log(PackageType.Purchasing, process.ToString() + " Message:" + message);
            }

            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    AGT.Log(PackageType.Purchasing, process.ToString() + " Item:" + items[i].Definition.IapID);
                }
            }
        }
    }
}
