// Stand-in for UnityEngine.Application (the engine is not on this machine): the data folder comes from
// UNITY_PERSISTENT_DATA_PATH; OpenURL and Quit are handed to the host through public hooks.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>Host hook: what internetReachability answers.</summary>
        public static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Host hook: raised after OpenURL printed the URL.</summary>
        public static event Action<string> urlOpened;
        /// <summary>Host hook: run by Quit instead of ending the process.</summary>
        public static Action quitHandler;

        public static string identifier { get { return "com.example.renvetra"; } }
        public static string productName { get { return "Renvetra"; } }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get { return reachability; } }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "unity-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            urlOpened?.Invoke(url);
        }

        public static void Quit()
        {
            if (quitHandler != null) quitHandler();
            else Environment.Exit(0);
        }
    }
}
