using System.Collections.Generic;

/// <summary>
/// Failed purchases whose report to the server is still to be sent, oldest first.
/// </summary>
public class IAPFails
{
    public List<FailIAPItem> Fails;

    public bool HasItem()
    {
        return Fails != null && Fails.Count > 0;
    }
}
