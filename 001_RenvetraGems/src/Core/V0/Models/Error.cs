/*
 * Holds error data: a code, an id, a target, extra details, and a chain of nested inner errors.
 */
namespace Renvetra.Gems.Core.V0.Models
{
    public class Error
    {
        public string Code;
        public string Id;
        public object[] details;
        public InnerError Innererror;
        public string Target;
    }

    public class InnerError
    {
        public string Code;
        public InnerError Innererror;
    }
}
