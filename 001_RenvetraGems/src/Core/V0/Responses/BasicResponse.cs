/*
 * A base response that carries a message and an optional error, exposed as properties over private
 * fields.
 */
using Renvetra.Gems.Core.V0.Models;

namespace Renvetra.Gems.Core.V0.Responses
{
    public class BasicResponse
    {
        public string Message
        {
            get => _message;
            set => _message = value;
        }

        public Error Error
        {
            get => _error;
            set => _error = value;
        }

        private Error _error = null;
        /// <summary>
        /// Defaults: the message is "ok" and there is no error until a caller sets one.
        /// </summary>
        private string _message = "ok";
    }
}
