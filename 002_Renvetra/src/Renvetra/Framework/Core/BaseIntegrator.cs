using Renvetra.Framework.Purchasing;

namespace Renvetra.Framework.Core
{
    /// <summary>
    /// Base for per-SDK integrators: each concrete type gets its own lazily created static
    /// instance, and an Init that runs the SDK setup and then the debug setup, once.
    /// </summary>
    public abstract class BaseIntegrator<T> where T : class, new()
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

        private bool _isInitialized; public bool IsInitialized { get { return _isInitialized; } }

        protected BaseIntegrator()
        {

        }

        public void Init()
        {
            // The flag is set before the hooks run, so a hook that throws still leaves the
            // integrator marked initialized, and later Init calls do nothing.
            if (_isInitialized == false)
            {
                _isInitialized = true;

                InitSDK();
                InitDebug();
            }
        }

        protected abstract void InitSDK();
        protected abstract void InitDebug();
    }
}
