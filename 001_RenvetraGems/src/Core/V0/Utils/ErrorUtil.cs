/*
 * Predefined Error values that a caller can put on a response's Error property. Ids starting at
 * 10000 are common errors, and ids starting at 10100 are voucher errors.
 */
using Renvetra.Gems.Core.V0.Models;

namespace Renvetra.Gems.Core.V0.Utils
{
    /// <summary>
    /// Each field is one shared static instance, so any change to its members is seen by every user
    /// of that field.
    /// </summary>
    public static class ErrorUtil
    {
        // Commons
        public static Error IssuficientParam = new Error()
        {
            Id = "10000",
            Code = "Issuficient parameter",
        };

        public static Error InternalServerError = new Error()
        {
            Id = "10999",
            Code = "Internal server error",
        };

        // Voucher
        public static Error VoucherExpired = new Error()
        {
            Id = "10100",
            Code = "Voucher is already expired",
        };
        public static Error VoucherAlreadyClaimed = new Error()
        {
            Id = "10101",
            Code = "Voucher is already claimed",
        };

        public static Error VoucherQuotaRunsOut = new Error()
        {
            Id = "10102",
            Code = "Voucher quota is already runs out",
        };
        
        public static Error VoucherInvalid = new Error()
        {
            Id = "10103",
            Code = "Voucher code is invalid",
        };
    }
}
