/*
 * Factory for purchasing integrators: it returns either the fake simulated one or the real one
 * matching a configured vendor.
 */
using Renvetra.Framework.Purchasing.Integrator;

namespace Renvetra.Framework.Purchasing.Integrator
{
    public class PurchasingVendor
    {
        public PurchasingVendor()
        {

        }

        public static PurchasingIntegrator GetSimulatedIntegrator()
        {
            return new FakeSimulationIntegrator();
        }

        public static PurchasingIntegrator GetVendorIntegrator(Vendor vendor)
        {
            switch (vendor)
            {
                case Vendor.UnityPurchasing:
                    return new UnityPurchasingIntegrator();
            }

            // Any vendor other than UnityPurchasing yields null, so callers must check the result.
            return null;
        }
    }
}
