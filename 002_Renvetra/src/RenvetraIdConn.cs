using Renvetra.Topaz.Unity;
using Renvetra.Topaz.Unity.Utils;
using UnityEngine.Events;

/// <summary>
/// The app's use of the Topaz SDK for the Renvetra ID sign-in: start the SDK, sign in through SSO,
/// sign out, and listen for the results.
/// </summary>
public static class RenvetraIdConn
{
    /// <summary>
    /// Starts the SDK once; the Initial scene is entered again after each sign-in or sign-out.
    /// </summary>
    public static void InitTopaz()
    {
        if (Topaz.IsInitialized)
        {
            return;
        }

        Topaz.Init(new TopazInitOptions()
        {
            GameID = Constant.TOPAZ_GAME_ID,
            GameSecret = Constant.TOPAZ_KEY,
            AnalyticID = Constant.TOPAZ_ANALYTICS_ID,
            AnalyticClientSecretKey = Constant.TOPAZ_ANALYTICS_KEY
        });
    }

    /// <summary>
    /// The listener runs after each sign-in attempt, successful or not; check IsLoggedIn.
    /// </summary>
    public static void AddAuthListener(UnityAction listener)
    {
        Topaz.User.OnAuthorizationComplete.AddListener(listener);
    }

    public static void RemoveAuthListener(UnityAction listener)
    {
        Topaz.User.OnAuthorizationComplete.RemoveListener(listener);
    }

    public static void AddLogoutListener(UnityAction listener)
    {
        Topaz.User.OnLogoutComplete.AddListener(listener);
    }

    public static void RemoveLogoutListener(UnityAction listener)
    {
        Topaz.User.OnLogoutComplete.RemoveListener(listener);
    }

    public static bool IsLoggedIn()
    {
        return Topaz.User.IsAuthenticated;
    }

    /// <summary>
    /// The bearer token that the game server takes to bind the player.
    /// </summary>
    public static string GetToken()
    {
        return Topaz.User.BearerToken;
    }

    public static void LoginSSO()
    {
        Topaz.User.Auth(Topaz.GameId, Topaz.RedirectUri);
    }

    public static void LogoutRenvetraId()
    {
        Topaz.User.Logout();
    }
}
