using UnityEngine;

namespace Renvetra.Framework.Core
{
    /// <summary>
    /// Writes at error level so that setup problems with missing integrators or plugins show up in
    /// the console.
    /// </summary>
    public static class GeneralLogger
    {
        /// <summary>
        /// Call this when the integrator not found
        /// </summary>
        public static void LogIntegratorNotFound(ThirdpartyVendor vendor)
        {
            // The message uses the vendor's enum name, so it matches the names used as keys in
            // Thirdparty.NAMESPACE.
            Debug.LogError("Integrator Not Found. You are using " + vendor.ToString() + " without including its Integrator. Please include Integrator to Initialize SDK correctly");
        }

        /// <summary>
        /// Call this when initialize integrator, only when there is a dependency is not found
        /// </summary>
        public static void LogMissingDependency(ThirdpartyVendor vendor, ThirdpartyVendor dependency)
        {
            // Used during integrator setup when a required vendor plugin is absent. The message
            // says this may crash.
            Debug.LogError("Missing Dependency : " + vendor.ToString() + " Integrator require " + dependency.ToString() + " to work correctly. Otherwise it might cause crash");
        }

        /// <summary>
        /// Use this when the package is missing other package as its dependency
        /// </summary>
        public static void LogMissingDependency(PackageType package, PackageType dependency)
        {
            // Used when one package needs another package. The message says features may degrade
            // rather than crash.
            Debug.LogError("Missing Dependency : " + package.ToString() + " Package require " + dependency.ToString() + " to work correctly. Otherwise some feature cannot work correctly, or it might not work at all");
        }

        /// <summary>
        /// Use this when the package is missing other package as its dependency
        /// </summary>
        public static void LogMissingDependency(PackageType package, ThirdpartyVendor vendor)
        {
            Debug.LogError("Missing Dependency : " + package.ToString() + " Package require " + vendor.ToString() + " Plugin to work correctly. Otherwise it cannot work at all");
        }
    }
}
