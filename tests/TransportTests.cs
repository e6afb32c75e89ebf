using Renvetra.Managers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TransportTests
{
    [Fact]
    public void RequestBodyDecryptsToTheJsonThatWasSent()
    {
        string json = "{\"action\":\"guest_id\",\"timestamp\":1700000000}";
        string back = ConnectionManager.Decrypt(ConnectionManager.Encrypt(json));
        Assert.Equal(json, back.TrimEnd('\0'));
    }
}
