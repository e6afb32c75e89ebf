using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// The app as the host runs it, against the server stand-in started inside the test process; each App starts
/// from a fresh engine (and, unless told otherwise, a fresh device data folder).
/// </summary>
public sealed class App : IDisposable
{
    private static GameServer.Server _server;
    public static int Port;
    public static string DataDir;

    public static GameServer.Server Server
    {
        get
        {
            if (_server != null) return _server;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new GameServer.Server();
            _server.Start(Port, Path.Combine(Root(), "stubs", "GameServer", "data"));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(Root(), "002_Renvetra", "Resources"));
            return _server;
        }
    }

    private static string Root([CallerFilePath] string file = "") { return Path.GetDirectoryName(Path.GetDirectoryName(file)); }

    public App(string dataDir = null)
    {
        GameServer.Server server = Server;
        EngineLoop.Reset();
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "renvetra-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataDir);
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", null);
        PlayerPrefs.Reload();
        FreshStatics();
        typeof(UnityEngine.Monetization.Monetization).GetProperty("isInitialized").SetValue(null, false);
        Host.Start(Port);
    }

    /// <summary>A new process of the app: every static of the game assembly back to what the program loads.</summary>
    private static void FreshStatics()
    {
        Assembly game = typeof(HomeDataManager).Assembly;
        var types = game.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        types.AddRange(game.GetTypes().Select(t => t.BaseType)
            .Where(b => b != null && b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition().Assembly == game));
        foreach (Type t in types.Distinct())
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
        }
    }

    public App Wait(float seconds) { Host.Wait(seconds); return this; }
    /// <summary>Runs frames until the condition holds (or the time is up), and says whether it held.</summary>
    public bool WaitFor(Func<bool> condition, float seconds = 30f)
    {
        for (float end = Time.unscaledTime + seconds; !condition() && Time.unscaledTime < end; ) Host.Frame();
        return condition();
    }

    public App Do(string command) { Host.Command(command); return this; }

    public static T Get<T>(int index = 0) where T : Component { return (T)Host.Find(typeof(T).Name + "[" + index + "]"); }

    /// <summary>The texts of the active labels, as the host's show command prints them.</summary>
    public static string[] Labels()
    {
        return EngineLoop.Live(typeof(UILabel)).Cast<UILabel>().Where(l => l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text))
            .Select(l => l.text).ToArray();
    }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public void Dispose() { EngineLoop.Reset(); }
}
