/*
 * Fetches the player's in-app purchase catalogue through the API connector, deserializes it and
 * sorts the products into shop lists that screens read directly. LoadIAP starts the request and
 * resets the status flags. The success callback rebuilds every list and sets IsIAPLoaded, while
 * the failure callback records the code and message and sets IsIAPFailed, so callers poll those
 * flags to learn the outcome. After a purchase, FlagItem marks one-time products unavailable, and
 * CheckAvailable reports that mark back by product code.
 */
using System;
using System.Collections.Generic;
using PELROVIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class IAPDataManager
{
    /// <summary>
    /// Whole deserialized catalogue. The lists below hold references to the same IAPProduct
    /// objects, so a change to one entry shows in every list that contains it.
    /// </summary>
    public static ListIAPProducts IAPs;
    public static List<IAPProduct> CarouselItem;
    public static List<IAPProduct> KeyShop;
    public static List<IAPProduct> GemShop;
    public static List<IAPProduct> FirstKeyShop;
    public static List<IAPProduct> FirstGemShop;
    public static List<IAPProduct> SpecialShop;
    public static List<IAPProduct> SpecialPopUp;
    /// <summary>
    /// Starts true, so nothing waits before the first LoadIAP. LoadIAP sets it false until the
    /// success callback sets it back.
    /// </summary>
    private static bool _isIAPLoaded = true;
    private static bool _isIAPFailed = false;

    private static string _errorIAP;
    private static int _errCodeIAP;

    public static bool IsIAPLoaded
    {
        get { return _isIAPLoaded; }
    }

    public static bool IsIAPFailed
    {
        get { return _isIAPFailed; }
    }

    public static string ErrorIAP
    {
        get { return _errorIAP; }
    }

    public static int ErrCodeIAP
    {
        get { return _errCodeIAP; }
    }

    /// <summary>
    /// Clears both flags before the request, so a failure leaves IsIAPLoaded false and IsIAPFailed
    /// true, and a success leaves the reverse.
    /// </summary>
    public static void LoadIAP()
    {
        _isIAPLoaded = false;
        _isIAPFailed = false;
        APIConnector.Instance.API.GetListIAP(StaticData.PLAYER_ID, SuccessLoadIAP, FailedLoadIAP);
    }

    static void SuccessLoadIAP(JObject obj)
    {
        // Every list is replaced rather than cleared, so IsAvailable marks from a previous load
        // are dropped along with the old objects.
        IAPs = new ListIAPProducts();
        IAPs.List = new List<IAPProduct>();
        CarouselItem = new List<IAPProduct>();
        KeyShop = new List<IAPProduct>();
        GemShop = new List<IAPProduct>();
        SpecialPopUp = new List<IAPProduct>();
        SpecialShop = new List<IAPProduct>();
        FirstGemShop = new List<IAPProduct>();
        FirstKeyShop = new List<IAPProduct>();

        // Concatenating with an empty string turns the JObject into its JSON text. The result
        // replaces the empty IAPs created just above.
        IAPs = JsonConvert.DeserializeObject<ListIAPProducts>(obj + ""); 
        PopulateItems();
        _isIAPLoaded = true;
    }

    /// <summary>
    /// Leaves IsIAPLoaded false, so the failure is seen only through IsIAPFailed, ErrCodeIAP and
    /// ErrorIAP.
    /// </summary>
    static void FailedLoadIAP(int errCode, string msg)
    {
        _errorIAP = msg;
        _errCodeIAP = errCode;
        _isIAPFailed = true;
    }

    /// <summary>
    /// The checks are independent, not else-if, so one product can land in several lists. An Addon
    /// goes to SpecialShop and SpecialPopUp, and a FreeGems product goes to GemShop and
    /// SpecialPopUp. Any product with IsCarousel set also goes to CarouselItem, whatever its Type.
    /// </summary>
    static void PopulateItems()
    {
        // An empty catalogue leaves every list empty but still counts as loaded.
        if ( IAPs == null || IAPs.List.Count == 0)
            return;

        for (int i = 0; i < IAPs.List.Count; i++)
        {
            if (IAPs.List[i].IsCarousel)
                CarouselItem.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.Keys ||IAPs.List[i].Type == (int)ShopType.FreeKey)
                KeyShop.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.FirstKey)
                FirstKeyShop.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.Gems ||IAPs.List[i].Type == (int)ShopType.FreeGems)        
                GemShop.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.FirstGem)
                FirstGemShop.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.Addon||IAPs.List[i].Type == (int)ShopType.THBGem||IAPs.List[i].Type == (int)ShopType.THBKey ||IAPs.List[i].Type == (int)ShopType.HALLBGem)
                SpecialShop.Add(IAPs.List[i]);
            if(IAPs.List[i].Type == (int)ShopType.Addon||IAPs.List[i].Type == (int)ShopType.FreeGems||IAPs.List[i].Type == (int)ShopType.FreeKey) 
                SpecialPopUp.Add(IAPs.List[i]);
        }
    }

    /// <summary>
    /// Scans five lists (not KeyShop or GemShop) and in each marks the first entry whose code
    /// matches and whose type is one-time. Returns true if any list had such an entry. Needs a
    /// completed successful load, since the lists are created in SuccessLoadIAP.
    /// </summary>
    public static bool FlagItem(string id)
    {
    	bool flagFound = false;
    	for (int i = 0; i < CarouselItem.Count; i++) {
    		if ( CarouselItem[i].CodeIAP == id && IsOneTimePurchase(CarouselItem[i])){
    			CarouselItem[i].IsAvailable = false;
    			flagFound = true;
    			break;
    		}
    	}

        for (int i = 0; i < FirstGemShop.Count; i++) {
            if ( FirstGemShop[i].CodeIAP == id && IsOneTimePurchase(FirstGemShop[i])){
                FirstGemShop[i].IsAvailable = false;
                flagFound = true;
                break;
            }
        }

        for (int i = 0; i < FirstKeyShop.Count; i++) {
            if ( FirstKeyShop[i].CodeIAP == id && IsOneTimePurchase(FirstKeyShop[i])){
                FirstKeyShop[i].IsAvailable = false;
                flagFound = true;
                break;
            }
        }

        for (int i = 0; i < SpecialShop.Count; i++) {
            if ( SpecialShop[i].CodeIAP == id && IsOneTimePurchase(SpecialShop[i])){
                SpecialShop[i].IsAvailable = false;
                flagFound = true;
                break;
            }
        }

        for (int i = 0; i < SpecialPopUp.Count; i++) {
            if ( SpecialPopUp[i].CodeIAP == id && IsOneTimePurchase(SpecialPopUp[i])){
                SpecialPopUp[i].IsAvailable = false;
                flagFound = true;
                break;
            }
        }
        
        return flagFound;
    }

    /// <summary>
    /// Exactly six ShopType values count as one-time. Keys, Gems and the free types stay
    /// purchasable after FlagItem.
    /// </summary>
    private static bool IsOneTimePurchase(IAPProduct item){
    	switch (item.Type) {
    		case (int)ShopType.FirstGem:
    		case (int)ShopType.FirstKey:
    		case (int)ShopType.Addon:
    		case (int)ShopType.THBGem:
    		case (int)ShopType.THBKey:
    		case (int)ShopType.HALLBGem:
    		return true;
    	}
    	return false;
    }

    /// <summary>
    /// Returns null when no carousel product has that code, as List.Find does.
    /// </summary>
    public static IAPProduct GetCarouselItem(string code)
    {
        return CarouselItem.Find(c=>c.CodeIAP == code);
    }

    /// <summary>
    /// Returns false as soon as any of the seven lists holds an entry with this code marked
    /// unavailable. A code found nowhere, or only in available entries, yields true.
    /// </summary>
    public static bool CheckAvailable(string code){
    	bool hasFound = true;
    	for (int i = 0; i < CarouselItem.Count; i++) {
    		if ( CarouselItem[i].CodeIAP == code && !CarouselItem[i].IsAvailable)
    			return false;
    	}

    	for (int i = 0; i < KeyShop.Count; i++) {
    		if ( KeyShop[i].CodeIAP == code && !KeyShop[i].IsAvailable)
    			return false;
    	}

    	for (int i = 0; i < GemShop.Count; i++) {
    		if ( GemShop[i].CodeIAP == code && !GemShop[i].IsAvailable)
    			return false;
    	}

        for (int i = 0; i < FirstKeyShop.Count; i++) {
            if ( FirstKeyShop[i].CodeIAP == code && !FirstKeyShop[i].IsAvailable)
                return false;
        }

        for (int i = 0; i < FirstGemShop.Count; i++) {
            if ( FirstGemShop[i].CodeIAP == code && !FirstGemShop[i].IsAvailable)
                return false;
        }

        for (int i = 0; i < SpecialShop.Count; i++) {
            if ( SpecialShop[i].CodeIAP == code && !SpecialShop[i].IsAvailable)
                return false;
        }

        for (int i = 0; i < SpecialPopUp.Count; i++) {
            if ( SpecialPopUp[i].CodeIAP == code && !SpecialPopUp[i].IsAvailable)
                return false;
        }

    	return hasFound;
    }
}

public class ListIAPProducts
{
    public List<IAPProduct> List;
}

public class IAPProduct
{
    public string CodeIAP;
    public string ViewName;
    public QuestReward[] Reward; 
    /// <summary>
    /// Defaults to true. Newtonsoft keeps the initializer when the JSON omits the field, and
    /// FlagItem is the only code here that sets it false.
    /// </summary>
    public bool IsAvailable = true;
    public bool IsCarousel;
    public bool IsTriggered;
    public string IconLink;
    public string BannerLink;
    public string Timer;
    public int Type;
    public string ActiveStart;
    public string ActiveEnd;
    public string PairIAP;
    public string BonusTxt;
}	
