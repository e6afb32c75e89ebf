/// <summary>
/// Product types compared with IAPProduct.Type as numbers.
/// </summary>
public static class IAPProductType
{
    /// <summary>
    /// An offer shown only after it has been triggered.
    /// </summary>
    public const int TriggerEvent = (int)ShopType.Addon;
}
