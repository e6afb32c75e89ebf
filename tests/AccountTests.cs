/*
 * Drives the whole app against the shared in-process game server to check account, analytics and
 * connectivity behaviour. Each test starts App instances on one device folder, so a second Start
 * is a relaunch that keeps saved data, and steers the app through viewer clicks, host commands and
 * timed waits. The server and its request log outlive every test, so most assertions compare
 * counts taken before and after an action. The sign-in account comes from an environment variable,
 * and the server clock and network reachability are process-wide, so the constructor and Dispose
 * set and reset them around each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Renvetra.Framework.Connectivity;
using Renvetra.Topaz.Unity.Managers;
using AGT = Renvetra.Framework.Core.AGT;
using UnityEngine;
using Xunit;

/// <summary>Renvetra ID sign-in and binding, sign-out, the relogin prompt, the Topaz analytics uploads and connectivity.</summary>
public class AccountTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own device data folder,
    /// and every Start within one test reuses it.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "renvetra-account-" + Guid.NewGuid().ToString("N"));
    private readonly string _account = "reader-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";

    /// <summary>
    /// Set before any App starts, in address:password form; tests switch it to "cancel" where they
    /// expect a sign-in to fail, and back for a retry.
    /// </summary>
    public AccountTests() { Environment.SetEnvironmentVariable("UNITY_SSO_ACCOUNT", _account + ":pw"); }

    /// <summary>
    /// App.Server and its Clock, the environment and Application.reachability are shared by every
    /// test in the process, so each change a test makes is undone here.
    /// </summary>
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_SSO_ACCOUNT", null);
        App.Server.Clock = () => DateTime.UtcNow;
        Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>
    /// A new App resets the engine and the game's statics but keeps the files in _dir, so each call
    /// acts as a relaunch on the same device.
    /// </summary>
    private App Start() { return new App(_dir); }

    /// <summary>A guest that has played before (the first start takes it to the tutorial), back on the home screen.</summary>
    private App HomeAsGuest()
    {
        Start().Wait(5).Dispose();
        var app = Start().Wait(8);
        Assert.Equal("HomeScreen", App.Scene);
        return app;
    }

    /// <summary>
    /// The server keeps every request it received across all tests, so callers take this count
    /// before and after an action and compare the difference; the lock matches every other read of
    /// the server's lists.
    /// </summary>
    private static int Count(string request) { lock (App.Server) return App.Server.Received.Count(r => r == request); }

    [Fact]
    public void SignInBindsTheGuestKeepsItAfterARestartAndSignOutStartsANewGuest()
    {
        using (var app = HomeAsGuest())
        {
            string guest = LocalStorageRepository.GetString("gu_id");
            int binds = Count("vn_platform:login_renvetra");
            App.Get<GeneralSettingsViewer>().ClickSignIn();
            app.Wait(5);

            Assert.Equal(binds + 1, Count("vn_platform:login_renvetra"));
            Assert.True(RenvetraIdConn.IsLoggedIn());
            Assert.Equal("HomeScreen", App.Scene);
            Assert.Equal(guest, LocalStorageRepository.GetString("gu_id"));
            Assert.Equal(1, LocalStorageRepository.GetInt("fl_bind"));
            Assert.Contains(_account, App.Labels());
            Assert.False(App.Get<GeneralSettingsViewer>().SignIn.activeSelf);
        }

        // Taken after the first App is disposed, so the difference counts only this relaunch,
        // which must refresh the token once and restore the address from u_mail.
        int refreshes = Count("/connect/token");
        using (var app = Start().Wait(8))
        {
            Assert.True(RenvetraIdConn.IsLoggedIn());
            Assert.Equal(refreshes + 1, Count("/connect/token"));
            Assert.Equal(_account, LocalStorageRepository.GetString("u_mail"));
            Assert.Contains(_account, App.Labels());

            string bound = LocalStorageRepository.GetString("gu_id");
            App.Get<GeneralSettingsViewer>().ClickSignOut();
            app.Wait(3);
            Assert.False(RenvetraIdConn.IsLoggedIn());
            Assert.Equal("", LocalStorageRepository.GetString("gems-bearer-token"));
            Assert.Equal(0, LocalStorageRepository.GetInt("fl_bind"));
            Assert.NotEqual(bound, LocalStorageRepository.GetString("gu_id"));
        }
    }

    [Fact]
    public void CancelledSignInsLeaveTheGuestAsItWas()
    {
        Start().Wait(5).Dispose();
        using (var app = Start())
        {
            // With the account variable still set, this sign-in must send no login_fb request and
            // leave the player on home; the count is absolute, so no test on the shared server may
            // send that request.
            app.Do("call InitialLoader[0].LoginFacebook").Wait(8);
            Assert.Equal("HomeScreen", App.Scene);
            Assert.Equal(0, Count("vn_platform:login_fb"));
            string guest = LocalStorageRepository.GetString("gu_id");
            int binds = Count("vn_platform:login_renvetra");

            // A cancelled sign-in shows the error pop-up with the settings loading indicator
            // hidden; Retry then re-runs the sign-in with whatever the variable holds at that
            // moment.
            Environment.SetEnvironmentVariable("UNITY_SSO_ACCOUNT", "cancel");
            App.Get<GeneralSettingsViewer>().ClickSignIn();
            app.Wait(3);
            Assert.False(RenvetraIdConn.IsLoggedIn());
            Assert.True(App.Get<ErrorViewer>().Container.activeSelf);
            Assert.False(App.Get<GeneralSettingsViewer>().Loading.activeSelf);

            // Retried with an account, it binds once.
            Environment.SetEnvironmentVariable("UNITY_SSO_ACCOUNT", _account + ":pw");
            App.Get<ErrorViewer>().ClickRetry();
            app.Wait(5);
            Assert.Equal(binds + 1, Count("vn_platform:login_renvetra"));
            Assert.Equal(guest, LocalStorageRepository.GetString("gu_id"));

            // Signed out, the next guest's cancelled sign-in does not bring the old account back.
            App.Get<GeneralSettingsViewer>().ClickSignOut();
            app.Wait(5).Do("call VNMenuViewer[0].BackToHome").Wait(8);
            Assert.Equal("HomeScreen", App.Scene);
            string next = LocalStorageRepository.GetString("gu_id");
            Environment.SetEnvironmentVariable("UNITY_SSO_ACCOUNT", "cancel");
            App.Get<GeneralSettingsViewer>().ClickSignIn();
            app.Wait(5);
            Assert.False(RenvetraIdConn.IsLoggedIn());
            Assert.Equal(next, LocalStorageRepository.GetString("gu_id"));
            Assert.Equal(binds + 1, Count("vn_platform:login_renvetra"));
        }
    }

    [Fact]
    public void AnalyticsEventsAreSavedThenSentOnceAndTheirFilesRemoved()
    {
        using (var app = HomeAsGuest())
        {
            int sent;
            // Metrics lists every upload the server has received, so entries past this index
            // belong to this test.
            lock (App.Server) sent = App.Server.Metrics.Count;
            // The value contains quotes, so the check below also covers escaping through the saved
            // file and the upload.
            TopazAnalytics.SendStringData("account_check", "book_id", "The \"Garden\"");
            app.Wait(100);

            JToken[] uploads;
            // Each upload carries the same data for Gems and then for Topaz; the Topaz batch is last.
            lock (App.Server) uploads = App.Server.Metrics.Skip(sent).Select(m => m["Message"].Last).ToArray();
            Assert.True(uploads.Length >= 2);
            var events = uploads.SelectMany(b => b["EventMessage"]).SelectMany(e => e["GameEventBatchData"])
                .Where(e => (string)e["EventName"] == "account_check").ToArray();
            // Exactly one account_check event across all later uploads means it was sent once and
            // not resent from its saved file; no buffer file may still hold it, while the session
            // folder keeps files.
            Assert.Equal("The \"Garden\"", (string)Assert.Single(events)["GameEventData"][0]["Value"]);
            Assert.DoesNotContain(Directory.GetFiles(Path.Combine(_dir, "buffer")), f => File.ReadAllText(f).Contains("account_check"));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_dir, "session")));
        }
    }

    [Fact]
    public void AStoppedCustomSessionIsUploadedOnceAndNotAgain()
    {
        using (var app = HomeAsGuest())
        {
            int sent;
            lock (App.Server) sent = App.Server.Metrics.Count;
            app.Do("add ExampleMono").Wait(1).Do("key Z").Wait(1).Do("key X").Wait(150);      // two sends or more

            JToken[] uploads;
            lock (App.Server) uploads = App.Server.Metrics.Skip(sent).Select(m => m["Message"].Last).ToArray();
            // Three or more uploads after the baseline, yet only one carries the session named
            // Menu 1, and the custom_session folder ends empty, so a stopped session is sent once
            // and its file removed.
            Assert.True(uploads.Length >= 3);
            var sessions = uploads.SelectMany(b => b["CustomSessionMessage"]).Where(c => c.ToString().Contains("Menu 1")).ToArray();
            Assert.Single(sessions);
            Assert.Empty(Directory.GetFiles(Path.Combine(_dir, "custom_session")));
        }
    }

    [Fact]
    public void APurchaseSavedWhileAnUploadIsUnderWayGoesUpWithTheNextOne()
    {
        using (var app = HomeAsGuest())
        {
            int sent;
            lock (App.Server) sent = App.Server.Metrics.Count;
            // Waits up to 70 seconds for a live HttpRequestWorker, an upload in flight, so the
            // purchase below is saved while that upload is under way; the assert fails if none
            // appears.
            Assert.True(app.WaitFor(() => EngineLoop.Live(typeof(HttpRequestWorker)).Length > 0, 70));    // a periodic send went out
            AnalyticsManager.MakePremiumPurchase("IDR", 15000m, "Bank \"Mandiri\"", new Dictionary<string, int> { { "Gems 100", 1 } });
            app.Wait(70);

            JToken[] uploads;
            lock (App.Server) uploads = App.Server.Metrics.Skip(sent).Select(m => m["Message"].Last).ToArray();
            Assert.True(uploads.Length >= 2);
            Assert.Single(uploads.SelectMany(b => b["TransactionMessage"]), t => (string)t["PaymentChannel"] == "Bank \"Mandiri\"");
            Assert.Empty(Directory.GetFiles(Path.Combine(_dir, "transaction")));
        }
    }

    [Fact]
    public void TheReloginPromptOpensWhenTheLoginTimerEnds()
    {
        // The server clock reports 30 seconds before the next UTC midnight on every call, and the
        // test expects the relogin prompt to open within 30 seconds of reaching home; Dispose
        // restores the clock.
        App.Server.Clock = () => DateTime.UtcNow.Date.AddDays(1).AddSeconds(-30);
        using (var app = HomeAsGuest())
        {
            GameObject prompt = App.Get<LoginTimerListener>().Viewer.OpenTween.tweenTarget;
            Assert.False(prompt.activeSelf);
            app.Wait(30);
            Assert.True(prompt.activeSelf);
            App.Get<ReloginOptViewer>().ClickLogin();
            app.Wait(5);
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    [Fact]
    public void ConnectivityReportsEachChangeOfTheDevicesNetworkOnce()
    {
        using (var app = Start().Wait(1))
        {
            var reported = new List<ConnectivityState>();
            AGT.Connectivity.Init();
            AGT.Connectivity.OnConnectivityStateChanged += reported.Add;
            Assert.True(AGT.Connectivity.IsConnected);
            // Reachability is changed directly to simulate losing and regaining the network; the
            // waits give the connectivity check time to notice each change.
            Application.reachability = NetworkReachability.NotReachable;
            app.Wait(7);
            Assert.False(AGT.Connectivity.IsConnected);
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            app.Wait(4);
            // Exactly two reports, in order: each change is reported once even though several
            // seconds pass in each state.
            Assert.Equal(new[] { ConnectivityState.NotConnected, ConnectivityState.Connected }, reported.ToArray());
        }
    }
}
