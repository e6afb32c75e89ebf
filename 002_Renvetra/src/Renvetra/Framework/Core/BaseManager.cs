/*
 * Base for framework managers: each concrete type gets its own lazily created static instance,
 * reachable only inside the assembly, plus a Log helper that tags messages with a package.
 */
namespace Renvetra.Framework.Core
{
    public abstract class BaseManager<T> where T : class, new()
    {
        private static T _instance = null;
        internal static T Instance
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

        protected BaseManager()
        {

        }

        protected void Log(PackageType package, string message)
        {
            AGT.Log(package, message);
        }
    }
}
