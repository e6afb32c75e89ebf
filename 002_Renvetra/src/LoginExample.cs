/*
 * Sample MonoBehaviour that wires two UI buttons to the Topaz login and logout calls and reports
 * progress in a Text field using Unity rich-text tags. Start initialises the SDK and prints its
 * configuration. The login click registers completion listeners and starts authorization, and the
 * listeners write success or failure. Update then replaces the text with the user ID once the
 * profile has a Sub value.
 */
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;

public class LoginExample : MonoBehaviour
{
    public Button LoginButton;
    public Button LogoutButton;
    public Text LogText;

    private void Start()
    {
        LoginButton.onClick.AddListener(LoginAttempt);
        LogoutButton.onClick.AddListener(LogoutAttempt);

        // Init runs before the log text is built, because the text reads GameId, ClientSecretKey
        // and RedirectUri back from Topaz.
        Renvetra.Topaz.Unity.Topaz.Init(new TopazInitOptions()
        {
            GameID = "YOUR_GAME_ID",
            GameSecret = "YOUR_GAME_SECRET",
            AnalyticID = "0",
            AnalyticClientSecretKey = "1n1_dummy_game"
        });

        LogText.text = "<b>Initiating Topaz SDK</b>\nGame ID (Client ID): " + 
            "<color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.GameId + "</color>\n" +
            "Game Key (Client Secret): " +
            "<color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.ClientSecretKey + "</color>\n" +
            "Redirect URI: " +
            "<color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.RedirectUri + "</color>\n";

        LogText.text += "<b>Awaiting Input...</b>";
    }

    private void Update()
    {
        // Polled every frame: once a profile Sub exists, this overwrites whatever OnAuthComplete
        // wrote, so the "Please Wait..." placeholder is replaced without any extra event.
        if (Renvetra.Topaz.Unity.Topaz.User.UserProfile.Sub != null)
        {
            LogText.text = "<b><color=#00ff00ff>Login Success!</color></b>\n" +
                "User ID: <color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.User.UserProfile.Sub + "</color>\n" +
                "Bearer Token: <color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.User.BearerToken + "</color>\n";
        }
    }

    private void LoginAttempt()
    {
        LogText.text = "Attempting Login to login-portal.example\n";
        // Both listeners are attached here rather than in Start, so a logout result is reported
        // only after the login button has been pressed at least once.
        Renvetra.Topaz.Unity.Topaz.User.OnAuthorizationComplete.AddListener(OnAuthComplete);
        Renvetra.Topaz.Unity.Topaz.User.OnLogoutComplete.AddListener(OnLogoutComplete);
        // The scope string asks for the profile and, through the OpenID Connect offline_access
        // scope, for a refresh token.
        Renvetra.Topaz.Unity.Topaz.User.Auth(Renvetra.Topaz.Unity.Topaz.GameId, Renvetra.Topaz.Unity.Topaz.RedirectUri, "profile offline_access");
    }

    private void LogoutAttempt()
    {
        LogText.text = "Attempting Logout from login-portal.example\n";
        Renvetra.Topaz.Unity.Topaz.User.Logout();
    }

    private void OnAuthComplete()
    {
        if (Renvetra.Topaz.Unity.Topaz.User.IsAuthenticated)
        {
            LogText.text = "<b><color=#00ff00ff>Login Success!</color></b>\n" +
                "User ID: <color=#ffff00ff>Please Wait...</color>\n" +
                "Bearer Token: <color=#ffff00ff>" + Renvetra.Topaz.Unity.Topaz.User.BearerToken + "</color>\n";
        }
        else
        {
            LogText.text = "<b><color=#ff0000ff>Login Failed!</color></b>\n";
            // The three flags are checked independently, so more than one reason line can be
            // appended.
            if (Renvetra.Topaz.Unity.Topaz.User.IsCanceled)
            {
                LogText.text += "User Canceled Login Process\n";
            }

            if (Renvetra.Topaz.Unity.Topaz.User.IsTimeOut)
            {
                LogText.text += "Process has Timed Out\n";
            }

            if (Renvetra.Topaz.Unity.Topaz.User.IsError)
            {
                LogText.text += "Login Process Not Completed\n";
            }
        }
    }

    private void OnLogoutComplete()
    {
        if (!Renvetra.Topaz.Unity.Topaz.User.IsAuthenticated)
        {
            LogText.text = "<b><color=#00ff00ff>Logout Success!</color></b>\n";
        }
        else
        {
            LogText.text = "<b><color=#ff0000ff>Logout Failed!</color></b>\n";
        }
    }
}
