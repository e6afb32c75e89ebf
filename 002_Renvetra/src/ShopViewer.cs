/*
 * Fills three shop tabs (keys, gems, special) from arrays of IAP products. Each tab grows its tile
 * list from its own object pool when the array is longer and hides spare tiles when it is shorter.
 * Each tile's buy click is wired to the shop listener. Tab taps increment a stored counter and
 * send an analytics event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopViewer : MonoBehaviour {
    public ObjectPool KeyPool;
    public ObjectPool GemPool;
    public ObjectPool SpecialPool;
    public UITable KeyTable;
    public UITable GemTable;
    public UITable SpecialTable;

    public List<ShopItem> KeyItems;
    public List<ShopItem> GemItems;
    public List<ShopItem> SpecialItems;

    public GameObject Loading;

    /// <summary>
    /// Reuses existing tiles: with 3 tiles and 5 products, SpawnGem(2) adds two so all five are
    /// filled; with 5 tiles and 3 products, tiles 3 and 4 are hidden. The list must not be null and
    /// each product needs at least one Reward entry.
    /// </summary>
    public void SetupGemItems(IAPProduct[] list)
    {
        if (GemItems == null || list.Length > GemItems.Count)
        {
            if (GemItems == null)
            {
                GemItems = new List<ShopItem>();
            }
            // When GemItems was null its count is 0 here, so one tile is spawned per product.
            SpawnGem(list.Length - GemItems.Count);
        }
        

        // The loop runs over the tiles rather than the products, so it also reaches the extra
        // tiles that get hidden.
        for(int i=0; i<GemItems.Count;i++)
        {
            if(i < list.Length)
            {
                // Reactivates the tile in case an earlier, shorter list hid it.
                GemItems[i].gameObject.SetActive(true);
                GemItems[i].SetId(list[i].CodeIAP);
                // Double-gem products show half their reward, so a reward of 200 displays as x100;
                // integer division drops an odd remainder.
                if (list[i].Type == (int)EnumList.IAPType.DoubleGem)
                    GemItems[i].SetQty(list[i].Reward[0].Num/2);
                else
                    GemItems[i].SetQty(list[i].Reward[0].Num);
                // Assigning rather than adding the handler keeps reused tiles from stacking buy
                // callbacks.
                GemItems[i].OnClickBuy = ShopUIListener.Instance.BuyItem;
                Renvetra.Framework.Purchasing.Item.PurchasingItem item = MyIAP.Instance.GetItem(list[i].CodeIAP);
                // If the purchasing layer has no item for this code, the price label keeps
                // whatever it showed before.
                if(item != null)
                {
                    GemItems[i].SetPrice(item.Metadata.Currency, item.Metadata.PriceString);
                }
                if (!string.IsNullOrEmpty(list[i].BonusTxt))
                {
                    GemItems[i].SetLimitedOffer(true);
                    GemItems[i].SetBonus(list[i].BonusTxt);
                }
                else
                {
                    GemItems[i].SetLimitedOffer(false);
                }
                // Setting an empty string keeps a reused tile from showing the previous product's
                // timer text.
                if (!string.IsNullOrEmpty(list[i].Timer))
                {
                    GemItems[i].SetTimer(list[i].Timer);
                }
                else
                {
                    GemItems[i].SetTimer(string.Empty);
                }

                // With no icon link the tile keeps its current icon.
                if (!string.IsNullOrEmpty(list[i].IconLink))
                {
                    GemItems[i].DownloadIcon(list[i].IconLink);
                }
            }
            else
            {
                GemItems[i].gameObject.SetActive(false);
                // Repositions the table after each hidden tile so the visible ones close up.
                GemTable.Reposition();
            }
            
        }

    }

    /// <summary>
    /// Pulls count objects from the gem pool and activates them; an object without a ShopItem is
    /// skipped, so the list may grow by fewer than count. A zero or negative count adds nothing but
    /// still repositions the table.
    /// </summary>
    public void SpawnGem(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = GemPool.GetPooledObject();
            ShopItem item = obj.GetComponent<ShopItem>();
            if (item != null)
            {
                item.gameObject.SetActive(true);
                GemItems.Add(item);
            }
        }
        GemTable.Reposition();
    }

    /// <summary>
    /// Key tiles follow the gem flow, with the double-key type halved instead of double-gem.
    /// </summary>
    public void SetupKeyItems(IAPProduct[] list)
    {
        if(KeyItems == null || list.Length > KeyItems.Count)
        {
            if (KeyItems == null)
            {
                KeyItems = new List<ShopItem>();
            }
            SpawnKey(list.Length - KeyItems.Count);
        }
        

        for (int i = 0; i < KeyItems.Count; i++)
        {
            if(i < list.Length)
            {
                KeyItems[i].gameObject.SetActive(true);
                KeyItems[i].SetId(list[i].CodeIAP);
                if (list[i].Type == (int)EnumList.IAPType.DoubleKey)
                    KeyItems[i].SetQty(list[i].Reward[0].Num / 2);
                else
                    KeyItems[i].SetQty(list[i].Reward[0].Num);
                KeyItems[i].OnClickBuy = ShopUIListener.Instance.BuyItem;
                Renvetra.Framework.Purchasing.Item.PurchasingItem item = MyIAP.Instance.GetItem(list[i].CodeIAP);
                if (item != null)
                {
                    KeyItems[i].SetPrice(item.Metadata.Currency, item.Metadata.PriceString);
                }
                if (!string.IsNullOrEmpty(list[i].BonusTxt))
                {
                    KeyItems[i].SetLimitedOffer(true);
                    KeyItems[i].SetBonus(list[i].BonusTxt);
                }
                else
                {
                    KeyItems[i].SetLimitedOffer(false);
                }

                if (!string.IsNullOrEmpty(list[i].Timer))
                {
                    KeyItems[i].SetTimer(list[i].Timer);
                }
                else
                {
                    KeyItems[i].SetTimer(string.Empty);
                }

                if (!string.IsNullOrEmpty(list[i].IconLink))
                {
                    KeyItems[i].DownloadIcon(list[i].IconLink);
                }

            }
            else
            {
                KeyItems[i].gameObject.SetActive(false);
                KeyTable.Reposition();
            }
            
        }
    }

    /// <summary>
    /// Same as SpawnGem, drawing from the key pool and filling the key table.
    /// </summary>
    public void SpawnKey(int count)
    {
        for (int i=0; i<count; i++)
        {
            GameObject obj = KeyPool.GetPooledObject();
            ShopItem item = obj.GetComponent<ShopItem>();
            if(item != null)
            {
                item.gameObject.SetActive(true);
                KeyItems.Add(item);
            }
            
        }
        KeyTable.Reposition();
    }

    /// <summary>
    /// Special tiles never set the quantity label; otherwise this matches the gem and key setup.
    /// </summary>
    public void SetupSpecialItems(IAPProduct[] list)
    {
        if (SpecialItems == null || list.Length > SpecialItems.Count)
        {
            if(SpecialItems == null)
            {
                SpecialItems = new List<ShopItem>(); 
            }
            SpawnSpecial(list.Length - SpecialItems.Count);
        }     

        for (int i = 0; i < SpecialItems.Count; i++)
        {
            if (i < list.Length)
            {
                SpecialItems[i].gameObject.SetActive(true);
                SpecialItems[i].SetId(list[i].CodeIAP);
                SpecialItems[i].OnClickBuy = ShopUIListener.Instance.BuyItem;
                Renvetra.Framework.Purchasing.Item.PurchasingItem item = MyIAP.Instance.GetItem(list[i].CodeIAP);
                if (item != null)
                {
                    SpecialItems[i].SetPrice(item.Metadata.Currency, item.Metadata.PriceString);
                }
                if (!string.IsNullOrEmpty(list[i].BonusTxt))
                {
                    SpecialItems[i].SetLimitedOffer(true);
                    SpecialItems[i].SetBonus(list[i].BonusTxt);
                }
                else
                {
                    SpecialItems[i].SetLimitedOffer(false);
                }

                if (!string.IsNullOrEmpty(list[i].Timer))
                {
                    SpecialItems[i].SetTimer(list[i].Timer);
                }
                else
                {
                    SpecialItems[i].SetTimer(string.Empty);
                }

                if (!string.IsNullOrEmpty(list[i].IconLink))
                {
                    SpecialItems[i].DownloadIcon(list[i].IconLink);
                }

            }
            else
            {
                SpecialItems[i].gameObject.SetActive(false);
                SpecialTable.Reposition();
            }
        }
    }

    public void SpawnSpecial(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = SpecialPool.GetPooledObject();
            ShopItem item = obj.GetComponent<ShopItem>();
            if (item != null)
            {
                item.gameObject.SetActive(true);
                SpecialItems.Add(item);
            }
        }
        SpecialTable.Reposition();
    }

    public void ClickKey()
    {
        // Key and gem taps share one stored counter, so it totals taps on both tabs.
        int count = LocalStorageRepository.GetInt("tap_shop", 0);
        count++;
        LocalStorageRepository.SetInt("tap_shop", count);
        MyAnalytics.SendIntData("Shop", "TapKey");
    }

    public void ClickGem()
    {
        int count = LocalStorageRepository.GetInt("tap_shop", 0);
        count++;
        LocalStorageRepository.SetInt("tap_shop", count);
        MyAnalytics.SendIntData("Shop", "TapGem");
    }

}
