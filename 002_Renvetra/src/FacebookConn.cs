using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// The app's use of the Facebook SDK for signing in.
/// </summary>
public static class FacebookConn
{
    /// <summary>
    /// Binding needs the player's email, so it is asked for with the public profile.
    /// </summary>
    private static readonly List<string> _permissions = new List<string>() { "public_profile", "email" };

    public static bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// Starts the SDK first if needed; onLogin gets the result, cancelled or not.
    /// </summary>
    public static void LoginFB(FacebookDelegate<ILoginResult> onLogin)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() => FB.LogInWithReadPermissions(_permissions, onLogin));
            return;
        }

        FB.LogInWithReadPermissions(_permissions, onLogin);
    }
}
