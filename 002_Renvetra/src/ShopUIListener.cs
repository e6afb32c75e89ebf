/*
 * Runs the shop screen: it fills the special, gem and key lists once in-app purchasing has
 * initialized, and carries each purchase from the store to the game server. BuyItem starts a store
 * purchase. The store's success event sends the receipt to the server, whose reply updates gems
 * and energy. The failure event reports the reason to the server. A server error opens a dialog
 * whose retry resends the same receipt, and for some codes the purchase is also queued in
 * BatchManager. Start subscribes to the store events and OnDestroy removes those subscriptions.
 */
using Renvetra.Framework.Purchasing;
using Renvetra.Framework.Purchasing.Item;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShopUIListener : MonoBehaviour {

    #region Singleton
    private static ShopUIListener _instance;

    public static ShopUIListener Instance => _instance;

    /// <summary>
    /// The first instance becomes Instance. A later one destroys only this component, not its
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            GameObject.Destroy(this);
        }
    }

    /// <summary>
    /// Only the registered instance unsubscribes, matching the subscriptions made in Start.
    /// </summary>
    void OnDestroy()
    {
        if (_instance == this)
        {
            if (MyIAP.Instance != null)
            {
                MyIAP.Instance.OnFailedPurchase -= ErrorPurchase;
                MyIAP.Instance.OnSuccessPurchase -= SuccessPurchase;
            }
            _instance = null;
        }
    }

    #endregion

    /// <summary>
    /// Subscribes to the store events before starting WaitIAP. OpenShop and CloseShop are wired
    /// only through PageListener, when it is set.
    /// </summary>
    void Start()
    {
        if (PageListener != null)
        {
            PageListener.OnOpen += OpenShop;
            PageListener.OnClose += CloseShop;
        }

        MyIAP.Instance.OnFailedPurchase += ErrorPurchase;
        MyIAP.Instance.OnSuccessPurchase += SuccessPurchase;

        // Keeps the coroutine handle so that OpenShop does not start a second wait.
        _waitInit = StartCoroutine(WaitIAP());
    }

    /// <summary>
    /// Shows the loading overlay while purchasing is not initialized. Fills the lists once:
    /// immediately if purchasing is ready, otherwise through WaitSetup when it becomes ready.
    /// </summary>
    void OpenShop()
    {
        if (!MyIAP.Instance.IsInit)
        {
            Viewer.Loading.SetActive(true);
            if (_waitInit == null)
            {
                _waitInit = StartCoroutine(WaitIAP());
            }
        }
        else
        {
            Viewer.Loading.SetActive(false);
        }

        if (!_hasSetup)
        {
            if (!MyIAP.Instance.IsInit)
            {
                StartCoroutine(WaitSetup());
            }
            else
            {
                PopulateAll();
            }
        }
    }

    void CloseShop()
    {
        Viewer.Loading.SetActive(false);
    }

    /// <summary>
    /// Sets _hasSetup so that later openings skip filling the lists. SuccessPurchaseServer clears
    /// it to rebuild the lists.
    /// </summary>
    private void PopulateAll()
    {
        PopulateSpecial();
        PopulateGems();
        PopulateKeys();

        _hasSetup = true;
    }

    /// <summary>
    /// Checks IsInit each frame and hides the loading overlay once it becomes true.
    /// </summary>
    IEnumerator WaitIAP()
    {
        yield return new WaitUntil(() =>
        {
            return MyIAP.Instance.IsInit;
        });

        Viewer.Loading.SetActive(false);
    }

    IEnumerator WaitSetup()
    {
        yield return new WaitUntil(() =>
        {
            return MyIAP.Instance.IsInit;
        });
        PopulateAll();
    }

    /// <summary>
    /// Keeps items that are available. A TriggerEvent item also needs IsTriggered; the order
    /// follows SpecialShop.
    /// </summary>
    void PopulateSpecial()
    {
        var added = new List<IAPProduct>();

        for (int i = 0; i < IAPDataManager.SpecialShop.Count; i++)
        {
            if (!IAPDataManager.SpecialShop[i].IsAvailable) continue;

            if (IAPDataManager.SpecialShop[i].Type == IAPProductType.TriggerEvent)
            {
                if (IAPDataManager.SpecialShop[i].IsTriggered)
                {
                    added.Add(IAPDataManager.SpecialShop[i]);
                }
            }
            else
            {
                added.Add(IAPDataManager.SpecialShop[i]);
            }
        }

        Viewer.SetupSpecialItems(added.ToArray());
    }

    /// <summary>
    /// For each regular gem item, every available first-purchase offer whose PairIAP equals the
    /// item's CodeIAP is shown in its place. With no such offer, the regular item is shown. For
    /// example, a regular item with one paired available offer shows only the offer.
    /// </summary>
    void PopulateGems()
    {
        var added = new List<IAPProduct>();

        for (int i = 0; i < IAPDataManager.GemShop.Count; i++)
        {
            bool isAdded = false;

            for (int j = 0; j < IAPDataManager.FirstGemShop.Count; j++)
            {
                if (IAPDataManager.GemShop[i].CodeIAP == IAPDataManager.FirstGemShop[j].PairIAP
                    && IAPDataManager.FirstGemShop[j].IsAvailable)
                {
                    isAdded = true;
                    added.Add(IAPDataManager.FirstGemShop[j]);
                }
            }

            if (!isAdded)
            {
                added.Add(IAPDataManager.GemShop[i]);
            }
        }

        Viewer.SetupGemItems(added.ToArray());
    }

    /// <summary>
    /// Applies the same replacement rule as PopulateGems, to KeyShop and FirstKeyShop.
    /// </summary>
    void PopulateKeys()
    {
        var added = new List<IAPProduct>();

        for (int i = 0; i < IAPDataManager.KeyShop.Count; i++)
        {
            bool isAdded = false;

            // A first-purchase key offer replaces the regular key item it is paired with via PairIAP.
            for (int j = 0; j < IAPDataManager.FirstKeyShop.Count; j++)
            {
                if (IAPDataManager.KeyShop[i].CodeIAP == IAPDataManager.FirstKeyShop[j].PairIAP
                    && IAPDataManager.FirstKeyShop[j].IsAvailable)
                {
                    isAdded = true;
                    added.Add(IAPDataManager.FirstKeyShop[j]);
                }
            }

            if (!isAdded)
            {
                added.Add(IAPDataManager.KeyShop[i]);
            }
        }

        Viewer.SetupKeyItems(added.ToArray());
    }

    /// <summary>
    /// An item that fails CheckAvailable gets a fixed error dialog with a back button, and the
    /// method stops. Otherwise it shows loading and turns off back navigation, which
    /// SuccessPurchaseServer or ErrorPurchase turn back on.
    /// </summary>
    public void BuyItem(string code)
    {
        if (!IAPDataManager.CheckAvailable(code))
        {
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.SetError("Produk ini hanya dapat dibeli 1 kali", 0);
            ErrorViewer.Instance.ActivateMenu();
            return;
        }

        Viewer.Loading.SetActive(true);
        HomeUIViewer.Instance.IsBackEnabled = false;
        MyIAP.Instance.PurchaseItem(code, "Shop");
    }

    /// <summary>
    /// Resends the receipt kept in _purchasedItem. ErrorPurchaseServer sets this as ErrorViewer's
    /// retry action.
    /// </summary>
    void RetryPurchaseServer()
    {
        APIConnector.Instance.API.PurchaseIAP(
            StaticData.PLAYER_ID,
            _purchasedItem.Definition.IapID,
            _purchasedItem.Transaction.Receipt,
            SuccessPurchaseServer,
            ErrorPurchaseServer
        );
    }

    /// <summary>
    /// Store success only starts server validation. The item is kept so the server callbacks and
    /// retries can read its IAP id and receipt.
    /// </summary>
    void SuccessPurchase(PurchasingItem item, PurchasingMode mode)
    {
        _purchasedItem = item;
        APIConnector.Instance.API.PurchaseIAP(
            StaticData.PLAYER_ID,
            item.Definition.IapID,
            item.Transaction.Receipt,
            SuccessPurchaseServer,
            ErrorPurchaseServer
        );
    }

    /// <summary>
    /// Reports the failure to the server only when there is an item, a reason and a receipt.
    /// _failItem keeps the details until the report succeeds, or queues them in BatchManager if it
    /// fails. The UI is restored and OnFailed raised in every case.
    /// </summary>
    void ErrorPurchase(PurchasingItem item, string failureReason)
    {
        if (item != null && !string.IsNullOrEmpty(failureReason) && !string.IsNullOrEmpty(item.Transaction.Receipt))
        {
            _failItem = new FailIAPItem();
            _failItem.Item = item;
            _failItem.FailureReason = failureReason;
            _failItem.PlayerId = StaticData.PLAYER_ID;

            APIConnector.Instance.API.FailedPurchaseIAP(
                StaticData.PLAYER_ID,
                item.Definition.IapID,
                item.Transaction.Receipt,
                failureReason,
                SuccessFailItem,
                ErrorFailureReason
            );
        }
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        OnFailed?.Invoke();
    }

    private void SuccessFailItem(JObject obj)
    {
        _failItem = null;
    }

    private void ErrorFailureReason(int errCode, string msg)
    {
        if(_failItem != null)
        {
            BatchManager.AddFailIAP(_failItem);
        }
    }

    /// <summary>
    /// Clears the queued IAP batch, closes the error dialog and loading, then applies the server
    /// result to energy and gems. When FlagItem returns true, the lists are rebuilt from the
    /// current data.
    /// </summary>
    void SuccessPurchaseServer(JObject result)
    {
        BatchManager.RemoveIAPBatch();
        ErrorViewer.Instance.DeactivateMenu();
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        //Top Up Gem
        PlayerDataManager.UpdateGemEnergy(result);

        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
        EnergyViewer.Instance.CalculateTimer();

        if (IAPDataManager.FlagItem(_purchasedItem.Definition.IapID))
        {
            _hasSetup = false;
            PopulateAll();
        }

        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);

        OnSuccess?.Invoke();
    }

    /// <summary>
    /// For codes 9999 and 2001, the purchase and its receipt are queued in BatchManager. Every
    /// error then shows a dialog with no back button, whose retry calls RetryPurchaseServer.
    /// </summary>
    void ErrorPurchaseServer(int errCode, string msg)
    {
        if (errCode == 9999 || errCode == 2001)
        {
            BatchManager.AddIAPBatch(new IAPBatch
            {
                PlayerId = StaticData.PLAYER_ID,
                IapId = _purchasedItem.Definition.IapID,
                Receipt = _purchasedItem.Transaction.Receipt
            });
        }

        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.OnRetryClicked = RetryPurchaseServer;
        ErrorViewer.Instance.ActivateMenu();
    }

    public SettingsViewer PageListener;
    public ShopViewer Viewer;

    /// <summary>
    /// Starts as an empty delegate so handlers can be added with +=; the ?.Invoke calls also cover
    /// a null assignment.
    /// </summary>
    public UnityAction OnSuccess = delegate { };
    public UnityAction OnFailed = delegate { };

    private bool _hasSetup;
    private Coroutine _waitInit;
    private PurchasingItem _purchasedItem;
    private FailIAPItem _failItem;
}
