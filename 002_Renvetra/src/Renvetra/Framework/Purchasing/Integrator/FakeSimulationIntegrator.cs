/*
 * Simulated purchasing back end that makes up product metadata and purchase outcomes. Purchase
 * waits two seconds of real time and then reports success or failure according to the runtime
 * simulation mode in the config.
 */
using Renvetra.Framework.Core;
using Renvetra.Framework.Purchasing.Item;
using System.Collections.Generic;

namespace Renvetra.Framework.Purchasing.Integrator
{
    public class FakeSimulationIntegrator : PurchasingIntegrator
    {
        public FakeSimulationIntegrator() : base()
        {

        }

        protected override void Init(PurchasingItem[] purchaseItems)
        {
            Dictionary<string, PurchasingItemMetadata> mapItems = GetFakeMetadata(purchaseItems);
        }

        protected override void Purchase(string iapID)
        {
            // The mode is read when the delay ends rather than when the purchase starts, so
            // changing it during the wait affects this purchase. AlwaysSuccess builds a
            // transaction from the id, and AlwaysFail reports "Unknown".
            GeneralCoroutine.WaitForSeconds(2, () =>
            {
                switch (_config.simulation.simulationMode)
                {
                    case Config.SimulationMode.AlwaysSuccess:
                        PurchaseSuccess(iapID, new PurchasingItemTransaction("Transaction " + iapID, "Receipt " + iapID));
                        break;
                    case Config.SimulationMode.AlwaysFail:
                        PurchaseFailed(iapID, "Unknown");
                        break;
                }
            });
        }

        protected override void RestorePurchase()
        {
            
        }

        private Dictionary<string,PurchasingItemMetadata> GetFakeMetadata(PurchasingItem[] items)
        {
            Dictionary<string, PurchasingItemMetadata> metadata = new Dictionary<string, PurchasingItemMetadata>();

            for(int i=0;i<items.Length;i++)
            {
                // Item i gets number i+1, e.g. the third item gets "Title 3", price text "Rp 3000"
                // and amount 3000. Dictionary.Add throws if two items share an IapID.
                int number = i + 1;
                PurchasingItemMetadata item = new PurchasingItemMetadata("Title " + number, "Desc " + number, "IDR", "Rp "+ number * 1000, number * 1000);
                metadata.Add(items[i].Definition.IapID, item);
            }

            return metadata;
        }
    }
}
