/*
 * Starts the app against the local server and follows a player from Initial to HomeScreen. A new
 * player gets a guest id and sends the listed start-up actions, and a returning one keeps the id
 * saved in its data directory. An unreachable server shows the error until a retry made with the
 * map restored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A player starts the app: Initial, HomeLoading, then HomeScreen, against the server stand-in.</summary>
public class StartTests
{
    private static string Map(int port)
    {
        return string.Join(";", new[] { "https://api.example/", "https://accounts.studio.example/", "https://analytics-api.studio.example/",
            "https://platform.studio.example/", "https://static.example/" }.Select(h => h + "=http://127.0.0.1:" + port + "/"));
    }

    [Fact]
    public void NewPlayerGetsAGuestIdAndReachesTheHomeScreenWithBooksGemsAndEnergy()
    {
        using (var app = new App())
        {
            int before = App.Server.Received.Count;
            // The scene name alone is not enough: the book title, the 2/2 label and a gem amount
            // must all be on screen.
            Assert.True(app.WaitFor(() => App.Scene == "HomeScreen" && App.Labels().Contains("The First Rain") && App.Labels().Contains("2/2")
                && GemViewer.Instance.GemAmount.text != ""));
            Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("gu_id", "")));
            Assert.NotNull(PlayerDataManager.Data);
            Assert.Equal(PlayerDataManager.Data.Gem.ToString(), GemViewer.Instance.GemAmount.text);
            var sent = App.Server.Received.Skip(before).ToList();
            foreach (string action in new[] { "guest_id", "daily_login", "campaign_login", "user_data", "list_genre", "get_all_book", "list_iaps" })
                Assert.Contains("vn_platform:" + action, sent);
        }
    }

    [Fact]
    public void ReturningPlayerKeepsTheStoredGuestId()
    {
        string dir, id;
        using (var app = new App())
        {
            app.Wait(20);
            dir = App.DataDir;
            id = PlayerPrefs.GetString("gu_id", "");
        }
        using (var app = new App(dir))
        {
            int before = App.Server.Received.Count;
            app.Wait(20);
            Assert.Equal("HomeScreen", App.Scene);
            Assert.Equal(id, PlayerPrefs.GetString("gu_id", ""));
            // Same data directory, so the id comes from PlayerPrefs and guest_id is not requested
            // again.
            Assert.DoesNotContain("vn_platform:guest_id", App.Server.Received.Skip(before));
        }
    }

    [Fact]
    public void UnreachableServerShowsTheErrorAndRetryGoesOnOnceItIsBack()
    {
        using (var app = new App())
        {
            // Port 1 for every host keeps start-up from leaving Initial.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", Map(1));
            app.Wait(10);
            Assert.Equal("Initial", App.Scene);
            Assert.True(ErrorViewer.Instance.Container.activeSelf);

            Environment.SetEnvironmentVariable("UNITY_URL_MAP", Map(App.Port));
            ErrorViewer.Instance.ClickRetry();
            Assert.True(app.WaitFor(() => App.Scene == "HomeScreen"));
        }
    }
}
