/// <summary>
/// A purchase the server has not confirmed yet, kept to be sent again; an empty IapId means none.
/// </summary>
public class IAPBatch
{
    public string PlayerId;
    public string IapId;
    public string Receipt;
}
