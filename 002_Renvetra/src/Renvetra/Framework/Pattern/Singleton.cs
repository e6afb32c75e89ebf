/*
 * Generic lazy singleton for plain classes: the first Instance access creates T with its
 * parameterless constructor, and later accesses reuse it, without any locking.
 */
namespace Renvetra.Framework.Pattern
{
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
