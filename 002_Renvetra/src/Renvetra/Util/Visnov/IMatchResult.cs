namespace Renvetra.Util.Visnov
{

    /// <summary>
    /// Determine the result of matching process
    /// </summary>
    public interface IMatchResult
    {

        /// <summary>
        /// True if the matching was handled, false otherwise
        /// </summary>
        bool WasHandled { get; }

    }
}
