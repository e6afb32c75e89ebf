// The host's scenes: the root components of each scene (one object each, named after its type) and the few
// field values that code indexes (pool prefabs, arrays). The engine stand-in fills the other fields.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    private static readonly string[] Initial = { "SceneLoader", "InitialLoader", "VersionManager", "PermissionController",
        "ErrorViewer", "VersionViewer", "UnityAdsController", "MemoryManager", "LoginTimer", "PushNotifController",
        "MyAppsFlyer", "HomeCameraEffect" };
    private static readonly string[] HomeLoading = { "HomeDataLoader", "HomeLoadingListener", "MainUIViewer",
        "ErrorViewer", "DownloadBarViewer", "HomeCameraEffect" };
    private static readonly string[] HomeScreen = { "HomeUIViewer", "EnergyViewer", "GemViewer", "DetailViewer",
        "DetailUIListener", "ErrorViewer", "HomeCameraEffect", "NoEnergyUIViewer", "ShopUIListener", "ShopViewer",
        "AudioManager", "SideBarViewer", "ExitViewer", "FreshViewer", "BookmarkViewer", "FeaturedViewer" };
    private static readonly string[] Loading = { "VNResouceProcessor", "DataLoader", "VNProcessListener",
        "DownloadNotifViewer", "DownloadBarViewer", "CoverViewer", "FreeSpaceChecker", "ErrorViewer", "HomeCameraEffect" };
    private static readonly string[] Engine = { "VisnovController", "Flowchart", "StateLoader", "ErrorViewer", "HomeCameraEffect" };

    public static void Build(string scene)
    {
        string[] roots;
        switch (scene)
        {
            case "Initial": roots = Initial; break;
            case "HomeLoading": roots = HomeLoading; break;
            case "HomeScreen": roots = HomeScreen; break;
            case "Loading": roots = Loading; break;
            case "Engine": roots = Engine; break;
            default: throw new ArgumentException("no scene " + scene);
        }
        foreach (string name in roots) new GameObject(name).AddComponent(Host.FindType(name));
        if (scene == "Initial") new GameObject("AppsFlyerTrackerCallbacks");
    }
}
