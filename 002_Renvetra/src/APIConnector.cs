using Renvetra.API;
using Renvetra.Framework.Pattern;

/// <summary>
/// The app's one connection to the game server and to its analytics, made on first use of
/// Instance.
/// </summary>
public class APIConnector : Singleton<APIConnector>
{
    public readonly APIConnectionGame API = new APIConnectionGame();
    public readonly AnalyticVN Analytic = new AnalyticVN();
}
