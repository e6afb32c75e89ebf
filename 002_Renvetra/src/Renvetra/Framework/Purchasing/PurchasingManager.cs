/*
 * Runs in-app purchasing for the game. Init acts only on its first call. It builds the item list
 * from the given definitions or from PurchasingConfig, logs it through PurchasingTracker, and
 * initializes both a simulated and a vendor integrator with the same items. EnableSimulationMode
 * then chooses which of the two receives Purchase and RestorePurchase and supplies State. Each
 * member that uses _integrator or _config needs Init to have run first.
 */
using Renvetra.Framework.Core;
using Renvetra.Framework.Purchasing.Config;
using Renvetra.Framework.Purchasing.Integrator;
using Renvetra.Framework.Purchasing.Item;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Framework.Purchasing
{
    public class PurchasingManager : BaseManager<PurchasingManager>
    {
        PurchasingIntegrator _simulated;
        PurchasingIntegrator _vendor;
        /// <summary>
        /// Points to either _simulated or _vendor, and is null before Init.
        /// </summary>
        PurchasingIntegrator _integrator;

        PurchasingConfig _config;
        PurchasingDebug _debug;
        PurchasingTracker _tracker;
        IPurchasingHandler _handler;

        List<PurchasingItem> _purchasingItems = new List<PurchasingItem>();

        bool _isInitailized = false;

        #region GETSET
        public PurchasingState State
        {
            get
            {
                return _integrator.State;
            }
        }

        public bool IsInitialized { get { return _isInitailized; } }

        #endregion

        #region IMPLEMENTATION

        public void Init(IPurchasingHandler purchaseHandler)
        {
            Init(purchaseHandler, null);
        }

        public void Init(IPurchasingHandler purchaseHandler, PurchasingItemDefinition[] itemDefinitions)
        {
            if (!_isInitailized)
            {
                // The flag is set before any work, so a second call is ignored even if the first
                // one threw partway through.
                _isInitailized = true;

                _handler = purchaseHandler;

                _config = PurchasingConfig.Instance;
                _tracker = new PurchasingTracker();
                _tracker.Init();

                // Explicit definitions take precedence, and the config list is read only when none
                // are passed.
                if (itemDefinitions != null)
                {
                    for (int i = 0; i < itemDefinitions.Length; i++)
                    {
                        _purchasingItems.Add(new PurchasingItem(itemDefinitions[i]));
                    }
                }
                else
                {
                    var configData = _config.data.GetData();

                    if (configData != null)
                    {
                        for (int i = 0; i < configData.Length; i++)
                        {
                            _purchasingItems.Add(new PurchasingItem(configData[i].iapID, configData[i].type));
                        }
                    }
                    else
                    {
                        // After this log, initialization goes on with an empty item list.
                        this.Log(PackageType.Purchasing, "No IAP data found. Initialization Error");
                    }

                }

                // One array is shared by the tracker, both integrators and the debug hook, and it
                // holds the same item objects as _purchasingItems.
                PurchasingItem[] items = _purchasingItems.ToArray();

                _tracker.TrackInitialize(PurchasingProcess.Initialize, items);

                _simulated = PurchasingVendor.GetSimulatedIntegrator();
                _simulated.Init(_handler, _tracker, _config, items);

                // vendorUsed from the config chooses which store integration is built.
                _vendor = PurchasingVendor.GetVendorIntegrator(_config.vendorUsed);
                _vendor.Init(_handler, _tracker, _config, items);

                // Both integrators are already initialized at this point, so switching between
                // them later needs no new initialization.
                EnableSimulationMode(_config.simulation.enableSimulation);

                _debug = new PurchasingDebug();
                _debug.Init(items);
            }
        }

        #endregion

        #region IPURCHASINGMANAGER

        public void EnableSimulationMode(bool isEnable)
        {
            // Writes the choice back into the shared config object, so it lasts beyond this call.
            _config.simulation.enableSimulation = isEnable;

            _integrator = (isEnable) ? _simulated : _vendor;
        }

        public PurchasingItem[] GetPurchasingItems()
        {
            // A new array on each call, but it holds the same item objects the manager updates.
            return _purchasingItems.ToArray();
        }

        public PurchasingItem GetPurchasingItem(string iapID)
        {
            // Returns the first item whose IapID matches, or null, so with duplicate ids the
            // earlier entry wins.
            return _purchasingItems.Find(i => i.Definition.IapID == iapID);
        }

        public void Purchase(string iapID)
        {
            PurchasingItem item = GetPurchasingItem(iapID);

            if (item != null)
            {
                Purchase(item);
            }
            else
            {
                this.Log(PackageType.Purchasing,"IAP ID is not registered, Purchase Failed");
            }
        }

        public void Purchase(PurchasingItem item)
        {
            // Goes to whichever integrator is active when the call is made, simulated or vendor.
            _integrator.PurchaseItem(item);
        }

        public void RestorePurchase()
        {
            _integrator.RestoreAllPurchasedItem();
        }

        #endregion
    }
}
