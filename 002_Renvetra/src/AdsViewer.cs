/*
 * Drives the ad panel around one AdsItem. SetAds fills the item's text and icon. EnableAds and
 * DisableAds switch the item's button and the free-ads notice on or off together. ShowLoading and
 * HideLoading toggle a loading object.
 */
using UnityEngine;
using UnityEngine.Events;

public class AdsViewer : MonoBehaviour {
    public GameObject Loading;
    public GameObject FreeAdsNotif;
    public AdsItem Item;

    public void SetAds(string desc, Texture2D icon) {
        Item.SetDescription(desc);
        // A null icon leaves the texture that was already shown in place.
        if(icon != null) {
            Item.SetIcon(icon);
        }
    }

    public void DisableAds() {
        Item.Button.enabled = false;
        if(FreeAdsNotif.activeSelf) {
            FreeAdsNotif.SetActive(false);
        }
    }

    public void EnableAds() {
        Item.Button.enabled = true;
        if(!FreeAdsNotif.activeSelf) {
            FreeAdsNotif.SetActive(true);
        }
    }

    public void ShowLoading() {
        Loading.SetActive(true);
    }

    public void HideLoading() {
        Loading.SetActive(false);
    }
}
