/// <summary>
/// The catalogue's product types (IAPProduct.Type). Addon (6) is the triggered offer.
/// </summary>
public enum ShopType
{
    Keys,
    FreeKey,
    FirstKey,
    Gems,
    FreeGems,
    FirstGem,
    Addon,
    THBGem,
    THBKey,
    HALLBGem
}
