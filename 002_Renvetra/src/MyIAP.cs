/*
 * Wraps a purchasing manager in a component that keeps a single instance across scene loads. Start
 * initializes the manager with one consumable definition for each code in IAPDataManager.IAPs, or
 * with no definitions if that list is null or empty, unless the manager is already initialized.
 * The manager then reports back through the IPurchasingHandler methods, which log, update IsInit
 * and pass results on to the public UnityAction fields. The code-based PurchaseItem records a
 * location that the success handler later sends to MyAnalytics.SendFirstIAP. Every purchase and
 * lookup goes through _iap, which is only assigned in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Renvetra.Framework.Purchasing;
using Renvetra.Framework.Core;
using Renvetra.Framework.Purchasing.Item;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyIAP : MonoBehaviour, IPurchasingHandler{

    /// <summary>
    /// Set by the first Awake and cleared only when that same object is destroyed.
    /// </summary>
    private static MyIAP _instance;

    public static MyIAP Instance{
        get { return _instance; }
    }

	#region VARIABLE
    /// <summary>
    /// Set to true by OnInitializeSuccess, or in Start when the manager was already initialized; a
    /// failed initialization leaves it false.
    /// </summary>
    private bool _isInit = false;
    public bool IsInit{ get { return _isInit; } }

    /// <summary>
    /// Only the code-based PurchaseItem updates this, so a purchase by index reports the previous
    /// location, or an empty string if none was ever set.
    /// </summary>
    private string _buyLocation = string.Empty;

    private PurchasingManager _iap;
    #endregion

    /// <summary>
    /// Each event starts as an empty delegate so Invoke works with no subscribers; subscribe with
    /// +=, because assigning with = drops the other listeners.
    /// </summary>
    public UnityAction OnInitialized = delegate { };
    public UnityAction OnFailedInitialize = delegate { };
    public UnityAction<PurchasingItem, PurchasingMode> OnSuccessPurchase = delegate { };
    public UnityAction<PurchasingItem, string> OnFailedPurchase = delegate { };

    #region MONO BEHAVIOUR
    private void Awake(){
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(this);
        } else {
            // Destroy(this) removes only this component from a duplicate, and leaves its
            // GameObject in place.
            Destroy (this);
        }
    }

    private void OnDestroy () {
        if (_instance == this) {
            _instance = null;
        }
    }

    private void Start () {
        _iap = AGT.Purchasing;
        // When the manager is already initialized, OnInitialized is not invoked here, so listeners
        // added later should read IsInit.
        if (!_iap.IsInitialized) {
            if (IAPDataManager.IAPs != null && IAPDataManager.IAPs.List.Count > 0) {
                // Every entry becomes a Consumable definition, keyed by its CodeIAP.
                PurchasingItemDefinition[] defs = new PurchasingItemDefinition[IAPDataManager.IAPs.List.Count];
                for (int i = 0; i < IAPDataManager.IAPs.List.Count; i++) {
                    defs [i] = new PurchasingItemDefinition (IAPDataManager.IAPs.List [i].CodeIAP, PurchasingItemType.Consumable);
                }
                _iap.Init (this, defs);
            } else {
                _iap.Init (this);
            }
        } else {
            _isInit = true;    
        }
    }
    #endregion

	#region PUBLIC METHOD
    public void PurchaseItem(string code, string location){
        // The location is stored before the code is checked, so it is kept even when the purchase
        // is skipped.
        _buyLocation = location;
        // Codes the manager does not know are ignored, and no failure callback fires.
        if (_iap.GetPurchasingItem (code) != null) {
            _iap.Purchase (code);
        }
    }

    public void PurchaseItem(int idx) {
        // Indexes outside 0..Length-1 are ignored; with three items, for example, only 0, 1 and 2
        // start a purchase.
        if (idx >= 0 && idx < _iap.GetPurchasingItems ().Length) {
            _iap.Purchase (_iap.GetPurchasingItems () [idx]);
        }
    }

    public PurchasingItem[] GetItems(){
        return _iap.GetPurchasingItems ();
    }

    public PurchasingItem GetItem(string id){
        return _iap.GetPurchasingItem (id);
    }
    #endregion

    #region PURCHASING HANDLER
    void IPurchasingHandler.OnInitializeSuccess (PurchasingItem[] items) {
        Debug.Log ("IAP Initialize Success");
        foreach (var item in items) {
            Debug.Log (item.Metadata.Description + " " + item.Metadata.PriceString + " " + item.Metadata.Currency);
        }
        _isInit = true;
        OnInitialized.Invoke();
    }

    void IPurchasingHandler.OnInitializeFailed (string failureReason) {
        Debug.Log("IAP Initialize Failed, Reason: " + failureReason);
        OnFailedInitialize.Invoke ();
    }

    void IPurchasingHandler.OnPurchaseSuccess (PurchasingItem purchaseItem, PurchasingMode mode) {
        Debug.Log ("IAP Purchase Success " + purchaseItem.Metadata.Title);
        // Passes the location recorded by the last code-based PurchaseItem call.
        MyAnalytics.SendFirstIAP(purchaseItem.Metadata.Title, _buyLocation);
        OnSuccessPurchase.Invoke(purchaseItem, mode);
    }

    void IPurchasingHandler.OnPurchaseFailed(PurchasingItem purchaseItem, string failureReason) {
        Debug.Log("IAP Purchase Failed, Reason : " + failureReason);
        OnFailedPurchase.Invoke(purchaseItem, failureReason);
    }
    #endregion
}
