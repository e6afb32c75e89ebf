// The host's scenes: the root components of each scene (one object each, named after its type) and the few
// field values that code indexes (pool prefabs, array sizes, assets). The engine stand-in fills the other fields.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

public static class Scenes
{
    private static readonly string[] Initial = { "SceneLoader", "InitialLoader", "VersionManager", "PermissionController",
        "ErrorViewer", "VersionViewer", "UnityAdsController", "MemoryManager", "LoginTimer", "PushNotifController",
        "MyAppsFlyer", "HomeCameraEffect" };
    private static readonly string[] HomeLoading = { "HomeDataLoader", "HomeLoadingListener", "MainUIViewer",
        "ErrorViewer", "DownloadBarViewer", "HomeCameraEffect" };
    // HomeScreen, by area: the home features, the shop, the account.
    private static readonly string[] HomeScreen = { "HomeUIViewer", "EnergyViewer", "GemViewer", "DetailViewer",
        "DetailUIListener", "ErrorViewer", "HomeCameraEffect", "NoEnergyUIViewer", "AudioManager", "MemoryManager",
        "SideBarViewer", "ExitViewer", "FreshViewer", "BookmarkViewer", "FeaturedViewer" };
    private static readonly string[] HomeScreenShop = { "MyIAP", "ShopUIListener", "ShopViewer", "CoroutinePlayer" };
    private static readonly string[] HomeScreenAccount = { "GeneralSettingUIListener", "LoginTimerListener" };
    private static readonly string[] Loading = { "VNResouceProcessor", "DataLoader", "VNProcessListener",
        "DownloadNotifViewer", "DownloadBarViewer", "CoverViewer", "FreeSpaceChecker", "ErrorViewer", "HomeCameraEffect" };
    private static readonly string[] Engine = { "VisnovController", "Flowchart", "StateLoader", "EndChapterViewer", "VNMenuViewer",
        "EngineUIManager", "QuestionPopUpViewer", "QuestionUIListener", "QuestionViewer", "ChoiceUIListener", "ChoiceViewer",
        "ImageChoiceListener", "ImageChoicesViewer", "FullImageChoiceListener", "ChatUIListener", "VideoUIListener",
        "EndVideoListener", "SetVideoCallerListener", "UserInputListener", "UserInputViewer", "LogListener", "LogViewer",
        "SayUIListener", "SayBoxViewer", "BGUIListener", "BackgroundContainer", "BackgroundPosition", "ChoiceDescViewer",
        "EndChatListener", "SayChatUIListener", "SayVideoUIListener", "CameraUIListener", "CameraMover", "CameraEffect",
        "HideAllBoxListener", "PlaySoundListener", "AudioManager", "FeedbackListener", "ShowCallerListener", "FadeCallListener",
        "WaitListener", "PlayVFXListener", "ParticleEffectController", "TouchListener", "CoroutinePlayer", "ErrorViewer",
        "ChoiceErrorViewer", "ChapterSessionManager", "MemoryManager", "HomeCameraEffect" };

    public static void Build(string scene)
    {
        switch (scene)
        {
            case "Initial": Roots(Initial); new GameObject("AppsFlyerTrackerCallbacks"); break;
            case "HomeLoading": Roots(HomeLoading); break;
            case "HomeScreen":
                Roots(HomeScreen.Concat(HomeScreenShop).Concat(HomeScreenAccount));
                HomeScreenFields(); HomeScreenShopFields(); HomeScreenAccountFields();
                break;
            case "Loading": Roots(Loading); LoadingFields(); break;
            case "Engine": Roots(Engine); EngineFields(); break;
            default: throw new ArgumentException("no scene " + scene);
        }
        foreach (AudioManager audio in EngineLoop.Live(typeof(AudioManager))) audio.MasterMixer = new AudioMixer();
    }

    private static void Roots(System.Collections.Generic.IEnumerable<string> names)
    {
        foreach (string name in names) new GameObject(name).AddComponent(Host.FindType(name));
    }

    private static void HomeScreenFields()
    {
        Pool<FreshItem>(Root<FreshViewer>(), "FreshPool");
        Pool<BookmarkItem>(Root<BookmarkViewer>(), "BookmarkPool");
        Pool<DetailItem>(Root<DetailViewer>(), "DetailPool");
        Items<FeaturedItem>(Root<FeaturedViewer>(), "Items", 3);
        Pool<ShopItem>(Root<ShopViewer>(), "KeyPool");
        Pool<ShopItem>(Root<ShopViewer>(), "GemPool");
        Pool<ShopItem>(Root<ShopViewer>(), "SpecialPool");
    }

    private static void HomeScreenShopFields()
    {
    }

    private static void HomeScreenAccountFields()
    {
    }

    private static void LoadingFields()
    {
    }

    private static void EngineFields()
    {
    }

    // ---- helpers ----

    private static T Root<T>() where T : Component { return (T)EngineLoop.Live(typeof(T)).Last(); }

    /// <summary>The child object named after the field, carrying a T, set into the owner's field.</summary>
    private static T Child<T>(Component owner, string field) where T : Component
    {
        var go = new GameObject(field);
        go.transform.SetParent(owner.transform, false);
        var c = go.AddComponent<T>();
        owner.GetType().GetField(field).SetValue(owner, c);
        return c;
    }

    /// <summary>An ObjectPool in the owner's field whose prefab is an inactive object carrying a T.</summary>
    private static ObjectPool Pool<T>(Component owner, string field) where T : Component
    {
        var pool = Child<ObjectPool>(owner, field);
        var prefab = new GameObject("PooledObj");
        prefab.SetActive(false);
        prefab.transform.SetParent(pool.transform, false);
        prefab.AddComponent<T>();
        pool.PooledObj = prefab;
        pool.PooledAmount = 4;
        return pool;
    }

    /// <summary>An array or list field of the owner, holding count child objects that carry a T.</summary>
    private static void Items<T>(Component owner, string field, int count) where T : Component
    {
        FieldInfo f = owner.GetType().GetField(field);
        var items = Enumerable.Range(0, count).Select(i =>
        {
            var go = new GameObject(field + i);
            go.transform.SetParent(owner.transform, false);
            return go.AddComponent<T>();
        }).ToArray();
        f.SetValue(owner, f.FieldType.IsArray ? (object)items : Activator.CreateInstance(f.FieldType, (IEnumerable)items));
    }
}
