/*
 * Fills a looping shop carousel from IAPDataManager.CarouselItem. After a short delay the carousel
 * is set up with the item count and calls SetUpFeatured whenever an entry is centred. That method
 * places the centred item and its two wrap-around neighbours into visual slots, with data index
 * and slot index wrapping separately. If the centred banner is not cached yet, a coroutine waits
 * for it and fills the slot again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopCarouselViewer : MonoBehaviour
{
    public CarouselScroll Carousel;
    public List<ShopCarouselItem> Items;

    /// <summary>
    /// The banner wait in progress, if any; it is reset to null when the wait ends.
    /// </summary>
    private Coroutine _waitBanner;

    /// <summary>
    /// Waits 0.1 seconds before initialising; a null item list sets up the carousel with zero
    /// items.
    /// </summary>
    public IEnumerator WaitInitCarousel()
    {
        yield return new WaitForSeconds(0.1f);

        Carousel.Init(IAPDataManager.CarouselItem != null ? IAPDataManager.CarouselItem.Count : 0);
        Carousel.OnCentered += SetUpFeatured;
    }

    /// <summary>
    /// Set up features items
    /// has indexing formula to show current, previous, and next items
    /// </summary>
    /// <param name="itemIdx"></param>
    /// <param name="visualIdx"></param>
    public void SetUpFeatured(int itemIdx, int visualIdx)
    {
        if (IAPDataManager.CarouselItem == null || IAPDataManager.CarouselItem.Count == 0)
            return;

        //Centered
        if (itemIdx < IAPDataManager.CarouselItem.Count)
        {
            if (!HomeAssetsManager.HasShopBanner(IAPDataManager.CarouselItem[itemIdx].CodeIAP))
            {
                // Stopping the earlier wait means only the latest centred item's wait can refill a
                // slot.
                if (_waitBanner != null)
                    StopCoroutine(_waitBanner);

                _waitBanner = StartCoroutine(WaitBanner(itemIdx, visualIdx));
            }
            // The slot is filled at once with whatever LoadShopBanner returns now; WaitBanner sets
            // it again once the banner is cached.
            Items[visualIdx].SetItem(HomeAssetsManager.LoadShopBanner(
                                        IAPDataManager.CarouselItem[itemIdx].BannerLink,
                                        IAPDataManager.CarouselItem[itemIdx].CodeIAP),
                                        IAPDataManager.CarouselItem[itemIdx].CodeIAP);
        }

        // Previous
        int previousIdx = itemIdx - 1;
        // Wrap example: with 4 items and 3 slots, itemIdx 0 at visualIdx 0 puts item 3 in slot 2
        // as previous and item 1 in slot 1 as next.
        if (previousIdx < 0) { previousIdx = IAPDataManager.CarouselItem.Count - 1; }

        int prevVis = visualIdx - 1;
        if (prevVis < 0) { prevVis = Items.Count - 1; }
        if (previousIdx < IAPDataManager.CarouselItem.Count)
        {
            Items[prevVis].SetItem(HomeAssetsManager.LoadShopBanner(
                                        IAPDataManager.CarouselItem[previousIdx].BannerLink,
                                        IAPDataManager.CarouselItem[previousIdx].CodeIAP),
                                        IAPDataManager.CarouselItem[previousIdx].CodeIAP);
        }

        // Next
        int nextIdx = itemIdx + 1;
        if (nextIdx >= IAPDataManager.CarouselItem.Count) { nextIdx = 0; }

        int nextVis = visualIdx + 1;
        if (nextVis >= Items.Count) { nextVis = 0; }
        if (nextIdx < IAPDataManager.CarouselItem.Count)
        {
            Items[nextVis].SetItem(HomeAssetsManager.LoadShopBanner(
                                        IAPDataManager.CarouselItem[nextIdx].BannerLink,
                                        IAPDataManager.CarouselItem[nextIdx].CodeIAP),
                                        IAPDataManager.CarouselItem[nextIdx].CodeIAP);
        }
    }

    /// <summary>
    /// Checks every frame until the banner for itemIdx is cached, then puts it into slot visualIdx.
    /// </summary>
    IEnumerator WaitBanner(int itemIdx, int visualIdx)
    {
        yield return (new WaitUntil(() => HomeAssetsManager.HasShopBanner(IAPDataManager.CarouselItem[itemIdx].CodeIAP)));

        Items[visualIdx].SetItem(HomeAssetsManager.LoadShopBanner(
                                    IAPDataManager.CarouselItem[itemIdx].BannerLink,
                                    IAPDataManager.CarouselItem[itemIdx].CodeIAP),
                                    IAPDataManager.CarouselItem[itemIdx].CodeIAP);

        _waitBanner = null;
    }
}
