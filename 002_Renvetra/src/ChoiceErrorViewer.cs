/*
 * Shows a special in-app purchase offer when an error message is raised, and runs that offer's
 * purchase from store to server. ShowMessage fills the shop card from the first available special
 * pop-up and opens the panel. The card's buy button leads to BuyItem, which subscribes to the
 * store's success and failure events and starts the purchase. A store success sends the receipt to
 * the server for checking, and keeps the purchased item so a failed check can be retried or
 * queued. Store failures that carry a receipt are reported to the server, and queued if that
 * report fails too.
 */
using UnityEngine;
using UnityEngine.Events;
using Renvetra.Framework.Purchasing;
using Renvetra.Framework.Purchasing.Item;
using Newtonsoft.Json.Linq;

public class ChoiceErrorViewer : MonoBehaviour {
    private static ChoiceErrorViewer _instance;
    public static ChoiceErrorViewer Instance {
        get { return _instance; }
    }

    public GameObject Container;
    public ShopItem Item;
    public UILabel Message;

    public UIPlayTween OpenTween;
    public UIPlayTween CloseTween;

    public GameObject Loading;

    /// <summary>
    /// Raised after the server accepts a purchase and the item has been flagged; it starts as an
    /// empty action, so invoking it needs no null check.
    /// </summary>
    public UnityAction OnIAPBought = () => {};

    /// <summary>
    /// Set in SuccessPurchase and read later by both server callbacks and RetryPurchaseServer,
    /// which all need it to be non-null.
    /// </summary>
    private PurchasingItem _purchasedItem;
    /// <summary>
    /// Held only while a failure report is in flight: cleared when the report succeeds, handed to
    /// the batch manager when it fails.
    /// </summary>
    private FailIAPItem _failItem;

    //--------------------------- MONO BEHAVIOUR ---------------------------//
    private void Awake() {
        if(_instance == null) {
            _instance = this;
        } else {
            Destroy(this);
        }   
    }

    private void OnDestroy() {
        if(_instance == this) {
            _instance = null;
        }
    }

    //--------------------------- PUBLIC ---------------------------//
    public void ShowMessage(string msg) {
        bool isSpecial = false;
        // Only the first available entry is used. When no entry is available, the message text is
        // shown and the panel is not opened here.
        for(int i = 0; i < IAPDataManager.SpecialPopUp.Count; i++) {
            if(IAPDataManager.SpecialPopUp[i].IsAvailable) {
                if(IAPDataManager.SpecialPopUp[i].Type == IAPProductType.TriggerEvent) {
                    IAPDataManager.SpecialPopUp[i].IsTriggered = true;
                }
                Item.SetId(IAPDataManager.SpecialPopUp[i].CodeIAP);
                // Reads the first reward, so each special pop-up needs at least one reward entry.
                Item.SetQty(IAPDataManager.SpecialPopUp[i].Reward[0].Num);

                PurchasingItem item = MyIAP.Instance.GetItem(IAPDataManager.SpecialPopUp[i].CodeIAP);
                // Without a matching store item, the card keeps whatever price it already showed.
                if(item != null) {
                    Item.SetPrice(item.Metadata.Currency, item.Metadata.PriceString);
                } 

                if(!string.IsNullOrEmpty(IAPDataManager.SpecialPopUp[i].BonusTxt)) {
                    Item.SetLimitedOffer(true);
                    Item.SetBonus(IAPDataManager.SpecialPopUp[i].BonusTxt);
                } else {
                    Item.SetLimitedOffer(false);
                }
                if(!string.IsNullOrEmpty(IAPDataManager.SpecialPopUp[i].Timer)) {
                    Item.SetTimer(IAPDataManager.SpecialPopUp[i].Timer);
                } else {
                    Item.SetTimer(string.Empty);
                }
                if(!string.IsNullOrEmpty(IAPDataManager.SpecialPopUp[i].IconLink)) {
                    Item.DownloadIcon(IAPDataManager.SpecialPopUp[i].IconLink);
                }
                Item.OnClickBuy = BuyItem;
                isSpecial = true;
                break;
            }
        }

        if(!isSpecial) {
            Message.text = msg;
        } else {
            Message.text = string.Empty;
            Container.SetActive(true);
            OpenTween.Play(true);
        }
    }

    private void BuyItem(string id) {
        // An item that is no longer available stops here with an error popup whose back button
        // stays usable, and no purchase starts.
        if(!IAPDataManager.CheckAvailable(id)) {
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.SetError("Produk ini hanya dapat dibeli 1 kali",0);
            ErrorViewer.Instance.ActivateMenu();
            return;
        }

        Loading.SetActive(true);
        if(HomeUIViewer.Instance != null) {
            HomeUIViewer.Instance.IsBackEnabled = false;
        }
        // These are subscribed once per purchase, and whichever handler fires removes both, so
        // repeated buys do not stack handlers.
        MyIAP.Instance.OnSuccessPurchase += SuccessPurchase;
        MyIAP.Instance.OnFailedPurchase += ErrorPurchase;
        MyIAP.Instance.PurchaseItem(id, "InGame");
    }

    private void RetryPurchaseServer() {
        APIConnector.Instance.API.PurchaseIAP(
            StaticData.PLAYER_ID, 
            _purchasedItem.Definition.IapID, 
            _purchasedItem.Transaction.Receipt, 
            SuccessPurchaseServer, 
            ErrorPurchaseServer
        );
    }

    //--------------------------- LISTENERS ---------------------------//
    private void SuccessPurchase(PurchasingItem item, PurchasingMode mode) {
        // Saved before the server call because SuccessPurchaseServer, ErrorPurchaseServer and the
        // retry all read it later.
        _purchasedItem = item;

        MyIAP.Instance.OnSuccessPurchase -= SuccessPurchase;
        MyIAP.Instance.OnFailedPurchase -= ErrorPurchase;

        APIConnector.Instance.API.PurchaseIAP(
            StaticData.PLAYER_ID, 
            item.Definition.IapID, 
            item.Transaction.Receipt, 
            SuccessPurchaseServer, 
            ErrorPurchaseServer
        );  
    }

    private void ErrorPurchase(PurchasingItem item, string failureReason) {
        MyIAP.Instance.OnSuccessPurchase -= SuccessPurchase;
        MyIAP.Instance.OnFailedPurchase -= ErrorPurchase;

        Loading.SetActive(false);
        if(HomeUIViewer.Instance != null) {
            HomeUIViewer.Instance.IsBackEnabled = true;
        }

        // The null check on item runs before its receipt is read. Failures without a reason or a
        // receipt are not reported.
        if(item != null && !string.IsNullOrEmpty(failureReason) && !string.IsNullOrEmpty(item.Transaction.Receipt)) {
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
    }

    private void SuccessFailItem(JObject obj) {
        _failItem = null;
    }

    private void ErrorFailureReason(int errCode, string msg) {
        if(_failItem != null) {
            BatchManager.AddFailIAP(_failItem);
        }
    }

    private void SuccessPurchaseServer(JObject result) {
        // The server has accepted the receipt, so the pending IAP batch is cleared and any error
        // popup left from a retry is closed.
        BatchManager.RemoveIAPBatch();

        ErrorViewer.Instance.DeactivateMenu();
        Loading.SetActive(false);
        Container.SetActive(false);
        if(HomeUIViewer.Instance != null) {
            HomeUIViewer.Instance.IsBackEnabled = true;
        }

        PlayerDataManager.UpdateGemEnergy(result);

        IAPDataManager.FlagItem(_purchasedItem.Definition.IapID);
        OnIAPBought();
    }

    private void ErrorPurchaseServer(int errCode, string msg) {
        // Only these two codes queue the receipt in the batch manager; any other error just shows
        // the popup.
        if(errCode == 9999 || errCode == 2001) {
            BatchManager.AddIAPBatch(new IAPBatch() {
                PlayerId = StaticData.PLAYER_ID,
                IapId = _purchasedItem.Definition.IapID,
                Receipt = _purchasedItem.Transaction.Receipt
            });
        }

        // With back disabled, the player leaves the popup through retry, which resends the same
        // stored item and receipt.
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.OnRetryClicked = RetryPurchaseServer;
        ErrorViewer.Instance.ActivateMenu();  
    }
}
