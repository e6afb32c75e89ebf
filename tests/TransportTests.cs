/*
 * Checks the transport layer in two ways: an encrypt-then-decrypt round trip must return the sent
 * JSON, and HTTP 404 answers must show the error viewer until Retry gets through. The errors are
 * forced by pointing URL prefixes in UNITY_URL_MAP at a missing path on the local App server.
 */
using System;
using Renvetra.Managers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TransportTests
{
    [Fact]
    public void RequestBodyDecryptsToTheJsonThatWasSent()
    {
        string json = "{\"action\":\"guest_id\",\"timestamp\":1700000000}";
        string back = ConnectionManager.Decrypt(ConnectionManager.Encrypt(json));
        // Trailing NUL characters in the decrypted text are trimmed off, so they do not affect the
        // comparison.
        Assert.Equal(json, back.TrimEnd('\0'));
    }

    [Fact]
    public void AnHttpErrorStatusShowsTheErrorAndRetryGoesOn()
    {
        using (var app = new App())
        {
            // The original map is kept so that each step appends one redirect and the last step
            // can restore it.
            string server = "http://127.0.0.1:" + App.Port + "/", map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            // The game server answers 404.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map + ";https://api.example//vn_platform/=" + server + "missing?");
            app.Wait(10);
            Assert.Equal("Initial", App.Scene);
            Assert.True(ErrorViewer.Instance.Container.activeSelf);

            // The asset server answers 404 for the home covers' zip.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map + ";" + server + "assets/zip/=" + server + "missing?");
            ErrorViewer.Instance.ClickRetry();
            Assert.True(app.WaitFor(() => App.Scene == "HomeLoading"));
            app.Wait(5);
            Assert.True(ErrorViewer.Instance.Container.activeSelf);

            // With the original map restored, Retry can reach Engine.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map);
            ErrorViewer.Instance.ClickRetry();
            Assert.True(app.WaitFor(() => App.Scene == "Engine"));
        }
    }
}
