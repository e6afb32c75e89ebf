/*
 * Drives the featured carousel by filling a small ring of FeaturedItem slots from
 * HomeDataManager.FeaturedBooks. When data exists, Start wires each slot's clicks to the detail
 * panel and shop settings and fills the slots around item 0. After a short delay it initializes
 * CarouselScroll with the item count and subscribes to OnCentered. Each centering calls
 * SetUpFeatured, which loads the centered item and its two wrapped neighbors into the matching
 * slots.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;

public class FeaturedViewer : MonoBehaviour
{

    public enum FEATURED_TYPE
    {
        BOOK,
        LINK,
        SHOP,
        IMAGE
    };

    public CarouselScroll CarouselScroll;
    public SettingsViewer ShopViewer;

    public List<FeaturedItem> Items;

    void Start()
    {
        if (HomeDataManager.FeaturedBooks != null && HomeDataManager.FeaturedBooks.List.Count > 0)
        {
            InitFeaturedItems();
            // Item 0 starts in visual slot 1, so both neighbor slots have a place.
            SetUpFeatured(0, 1);
        }
        StartCoroutine(WaitInitCarousel());
    }

    IEnumerator WaitInitCarousel()
    {
        // Carousel setup is delayed briefly. Unloaded featured data counts as no items.
        yield return new WaitForSeconds(.1f);
        CarouselScroll.Init(HomeDataManager.FeaturedBooks != null ? HomeDataManager.FeaturedBooks.List.Count : 0);
        CarouselScroll.OnCentered += SetUpFeatured;
    }

    void InitFeaturedItems()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            FeaturedItem item = Items[i];
            // A BOOK slide's link is passed straight to SetUpDetail as the book id.
            item.OnBookClicked += DetailViewer.Instance.SetUpDetail;
            item.OnShopClicked += ShopViewer.OpenSetting;
        }
    }

    void SetUpFeatured(int itemIdx, int visualIdx)
    {
        if (HomeDataManager.FeaturedBooks == null || HomeDataManager.FeaturedBooks.List.Count == 0)
        {
            return;
        }
        if (itemIdx < HomeDataManager.FeaturedBooks.List.Count)
        {
            Items[visualIdx].SetFeatured(HomeAssetsManager.LoadFeatured(HomeDataManager.FeaturedBooks.List[itemIdx].Id),
                                (FEATURED_TYPE)HomeDataManager.FeaturedBooks.List[itemIdx].Type, HomeDataManager.FeaturedBooks.List[itemIdx].Link);
        }

        // The left neighbor wraps in both lists. With 5 items, 3 slots, itemIdx 0 and visualIdx 1,
        // slot 0 gets item 4, slot 1 gets item 0 and slot 2 gets item 1.
        int itemIdx2 = itemIdx - 1;
        if (itemIdx2 < 0)
        {
            itemIdx2 = HomeDataManager.FeaturedBooks.List.Count - 1;
        }
        int visualIdx2 = visualIdx - 1;
        if (visualIdx2 < 0)
        {
            visualIdx2 = Items.Count - 1;
        }
        if (itemIdx2 < HomeDataManager.FeaturedBooks.List.Count)
        {
            Items[visualIdx2].SetFeatured(HomeAssetsManager.LoadFeatured(HomeDataManager.FeaturedBooks.List[itemIdx2].Id),
                                (FEATURED_TYPE)HomeDataManager.FeaturedBooks.List[itemIdx2].Type, HomeDataManager.FeaturedBooks.List[itemIdx2].Link);
        }

        // With a single item both neighbors wrap to item 0, so all three slots show it.
        itemIdx2 = itemIdx + 1;
        if (itemIdx2 >= HomeDataManager.FeaturedBooks.List.Count)
        {
            itemIdx2 = 0;
        }
        visualIdx2 = visualIdx + 1;
        if (visualIdx2 >= Items.Count)
        {
            visualIdx2 = 0;
        }
        if (itemIdx2 < HomeDataManager.FeaturedBooks.List.Count)
        {
            Items[visualIdx2].SetFeatured(HomeAssetsManager.LoadFeatured(HomeDataManager.FeaturedBooks.List[itemIdx2].Id),
                                (FEATURED_TYPE)HomeDataManager.FeaturedBooks.List[itemIdx2].Type, HomeDataManager.FeaturedBooks.List[itemIdx2].Link);
        }
    }
}
