/*
 * Holds base server addresses and endpoint paths as public strings behind one lazily created
 * shared instance.
 */
namespace Renvetra.Topaz.Unity.Utils {
  public class ServerApiUrl
  {
    private static ServerApiUrl _instance = null;
    public static ServerApiUrl Instance
    {
      get
      {
        // Built on first access and reused for every later read.
        if (_instance == null)
        {
          _instance = new ServerApiUrl();
        }
        return _instance;
      }
    }

    /// <summary>
    /// These base addresses are writable fields, so callers can replace them at runtime.
    /// </summary>
    public string ServerUrl = "https://platform.studio.example/central";
    public string OpenIdServerUrl = "https://accounts.studio.example/";
    public string ServerAnalyticsUrl = "https://analytics-api.studio.example/analytics";
    public string TopazHubServerUrl = "http://localhost:61503";

    /// <summary>
    /// The endpoint paths below each begin with a slash.
    /// </summary>
    public string OpenIDConfig = "/.well-known/openid-configuration";
    public string GuestLogin = "/api/Account/Login/Guest";
    public string RefreshToken = "/connect/token";
    public string GetUserProfile = "/connect/userinfo";
    public string Logout = "/api/Account/Logout";

    public string AnalyticsSendMetrics = "/analytic/SendMetrics";
    public string AnalyticsSendMetricsMultipleBatch = "/index/SendMetricsMultiple";
    public string AnalyticsValidateAnalyticsKey = "/index/ValidateClientSecretKey";

    public string TopazHubProfile = "/en/profile/";
  }
}
