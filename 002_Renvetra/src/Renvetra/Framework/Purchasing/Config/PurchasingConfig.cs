/*
 * ScriptableObject holding purchasing settings: the chosen vendor, per-platform product lists and
 * runtime-only simulation switches. Instance loads the CUSTOM resource path first, falls back to
 * DEFAULT, and caches what it finds, retrying on the next access when both are missing.
 */
using Renvetra.Framework.Purchasing.Integrator;
using System;
using UnityEngine;

namespace Renvetra.Framework.Purchasing.Config
{
    [Serializable]
    public class PurchasingConfig : ScriptableObject
    {
        public static string DEFAULT = "_Purchasing_/PurchasingConfig";
        public static string CUSTOM = "Purchasing/PurchasingConfig";

        private static PurchasingConfig _instance;
        public static PurchasingConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<PurchasingConfig>(CUSTOM);

                    if (_instance == null)
                    {
                        _instance = Resources.Load<PurchasingConfig>(DEFAULT);
                    }
                }
                return _instance;
            }
        }

        public Vendor vendorUsed;
        public PurchasingConfigData data;
        /// <summary>
        /// NonSerialized, so the simulation settings are never saved with the asset and start at
        /// false and the enum default each time it loads.
        /// </summary>
        [NonSerialized] public SimulationConfig simulation = new SimulationConfig();
    }

    /// <summary>
    /// Runtime configuration for simulation, not required to be serialized as they can be set on runtime
    /// </summary>
    public class SimulationConfig
    {
        public bool enableSimulation;
        public SimulationMode simulationMode;
    }

    [Serializable]
    public class PurchasingConfigData
    {
        public AndroidConfig android;
        public IosConfig ios;

        /// <summary>
        /// Only the Android item list is returned, whichever platform is running.
        /// </summary>
        public PurchasingConfigItem[] GetData()
        {
            return android.items;
        }
    }

    [Serializable]
    public class AndroidConfig
    {
        public string googlePublishingKey;
        /// <summary>
        /// Each entry pairs a store product id with its item type.
        /// </summary>
        public PurchasingConfigItem[] items;
    }

    [Serializable]
    public class IosConfig
    {
        public PurchasingConfigItem[] items;
    }

    [Serializable]
    public class PurchasingConfigItem
    {
        public string iapID;
        public Item.PurchasingItemType type;
    }
}
