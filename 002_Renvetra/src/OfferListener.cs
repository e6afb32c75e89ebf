/*
 * Single-instance listener that shows the first available special pop-up offer and tells QueueItem
 * when the offer step is done. QueueOffer picks the offer and wires its buy button to BuyItem.
 * BuyItem hands the purchase to ShopUIListener. A successful purchase, a refusal or having no
 * offer to show each call QueueItem.OnFinish.
 */
using Renvetra.Framework.Purchasing.Item;
using UnityEngine;

public class OfferListener : MonoBehaviour {

    public QueueItem QueueItem;

    public OfferViewer Viewer;

    private static OfferListener _instance;

    public static OfferListener Instance {
        get { return _instance; }
    }

    private PurchasingItem _purchasedItem;

    private void Awake() {
        if (_instance == null) {
            _instance = this;
        } else {
            // A second copy removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void QueueOffer() {
        GenerateOffer();
    }

    private void GenerateOffer() {
        bool isPopUp = false;
        // Scans SpecialPopUp in order and stops at the first available entry; a TriggerEvent offer
        // is marked as triggered when it is shown.
        for (int i = 0; i < IAPDataManager.SpecialPopUp.Count; i++) {
            if (IAPDataManager.SpecialPopUp[i].IsAvailable) {
                if (IAPDataManager.SpecialPopUp[i].Type == IAPProductType.TriggerEvent) {
                    IAPDataManager.SpecialPopUp[i].IsTriggered = true;
                }
                Viewer.Item.OnClickBuy = BuyItem;
                Viewer.SetOffer(IAPDataManager.SpecialPopUp[i]);
                Viewer.Container.SetActive(true);
                isPopUp = true;
                break;
            }
        }
        if (!isPopUp) {
            QueueItem.OnFinish();
        }
    }

    public void BuyItem(string code) {
        if (!IAPDataManager.CheckAvailable(code)) {
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.SetError("Produk ini hanya dapat dibeli 1 kali", 0);
            ErrorViewer.Instance.ActivateMenu();
            return;
        }
        Viewer.Loading.SetActive(true);
        HomeUIViewer.Instance.IsBackEnabled = false;
        // The callbacks are replaced on each purchase; a failure only hides the loading overlay
        // and leaves the offer open.
        ShopUIListener.Instance.OnSuccess = SuccessBuy;
        ShopUIListener.Instance.OnFailed = () => Viewer.Loading.SetActive(false);
        ShopUIListener.Instance.BuyItem(code);
    }

    private void SuccessBuy() {
        Viewer.CloseTween.Play(true);
        QueueItem.OnFinish();
    }

    public void RefuseOffer() {
        QueueItem.OnFinish();
    }

}
