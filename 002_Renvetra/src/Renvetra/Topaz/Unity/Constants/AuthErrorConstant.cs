/*
 * Shared Error instances for login failures, each pairing a string Id from 20000 to 20002 with
 * readable text in Code. Every user of a field gets the same object.
 */
using Renvetra.Gems.Core.V0.Models;

namespace Renvetra.Topaz.Unity.Constants
{
    public static class AuthErrorConstant
    {
        public static Error UserCanceled = new Error()
        {
            Id = "20000",
            Code = "User canceled"
        };

        public static Error AuthenticationFailed = new Error()
        {
            Id = "20001",
            Code = "Authentication failed"
        };

        public static Error InternalError = new Error()
        {
            Id = "20002",
            Code = "Internal system error"
        };
    }
}
