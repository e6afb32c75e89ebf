/*
 * The response to a voucher claim submission. It adds voucher data as a string to the inherited
 * message and error.
 */
using Renvetra.Gems.Core.V0.Models;
using Renvetra.Gems.Core.V0.Responses;
using Renvetra.Gems.Core.V0.Utils;

namespace Renvetra.Gems.Voucher.V0.Responses
{
    public class SubmitClaimResponse : BasicResponse
    {
        public string VoucherData
        {
            get => _voucherData;
            set => _voucherData = value;
        }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string _voucherData = "";
    }
}
