namespace Renvetra.Util.Visnov
{
    /// <summary>
    /// The typed result of PatternMatch.Match&lt;T&gt;: holds the object being matched.
    /// </summary>
    public class Case<T>
    {
        private readonly object _message;

        public Case(object message)
        {
            _message = message;
        }
    }
}
