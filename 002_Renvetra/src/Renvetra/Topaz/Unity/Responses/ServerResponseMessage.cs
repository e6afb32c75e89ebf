/*
 * Base reply whose IsSuccess is true exactly when ErrorCode is 0; the parameterless constructor
 * sets ErrorCode to 0.
 */
namespace Renvetra.Topaz.Unity.Responses
{
    public class ServerResponseMessage
    {
        public bool IsSuccess { get { return this.ErrorCode == 0; } private set { IsSuccess = value; } }

        public ServerResponseMessage() : this(0)
        {
        }

        public ServerResponseMessage(int errorCode)
        {
            this.ErrorCode = errorCode;
        }

        public int ErrorCode { get; set; }
    }
}
