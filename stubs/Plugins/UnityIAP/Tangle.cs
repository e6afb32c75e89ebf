// Stand-in for Unity IAP's generated obfuscated keys (GooglePlayTangle, AppleTangle; not on this machine).
// GooglePlayTangle holds the key the store stand-in signs receipts with (UnityPurchasing.SigningKey in
// stubs/UnityEngine/Purchasing.cs); this app has no Apple store, so AppleTangle is empty.
using System.Text;

namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return Encoding.UTF8.GetBytes("stand-in GooglePlay signing key");
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
