// The host's scenes: the root components of each scene (one object each, named after its type) and the few
// field values that code indexes (pool prefabs, array sizes, assets). The engine stand-in fills the other fields.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Host hands Build to SceneManager as its scene builder. Each name in these lists must match a
/// type name that Host.FindType finds, and each becomes one root object carrying that component.
/// </summary>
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
        "SideBarViewer", "ExitViewer", "FreshViewer", "BookmarkViewer", "FeaturedViewer", "HomeQueue", "DailyLoginViewer",
        "EventLoginViewer", "ReadingRewardListener", "NewsController", "NewsViewer", "FilterUIListener", "FilterViewer",
        "QuestUIListener", "QuestViewer", "GenreBlockViewer", "CGViewer", "CGFullPreview", "SurveyController", "SurveyViewer",
        "FollowUsController", "FollowUsViewer", "VoucherUIListener", "VoucherUIViewer", "RateUIListener", "RateViewer",
        "AudioSettingViewer", "SideMenuToggle" };
    /// <summary>
    /// These shop and account roots go into the HomeScreen scene as well, after the home list.
    /// </summary>
    private static readonly string[] HomeScreenShop = { "MyIAP", "ShopUIListener", "ShopViewer", "ShopTabToggle",
        "ShopCarouselListener", "ShopCarouselViewer", "CoroutinePlayer", "OfferListener", "OfferViewer", "AdsListener",
        "AdsViewer", "RewardViewer" };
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
        "ChoiceErrorViewer", "ChapterSessionManager", "MemoryManager", "AtlasSwitcher", "FontSwitcher", "HomeCameraEffect" };

    public static void Build(string scene)
    {
        switch (scene)
        {
            // Beside the roots, Initial gets a bare object of that name, with no component on it.
            case "Initial": Roots(Initial); new GameObject("AppsFlyerTrackerCallbacks"); break;
            case "HomeLoading": Roots(HomeLoading); break;
            case "HomeScreen":
                // All three HomeScreen lists are built before any fields are set, because the
                // setters reach across the lists. HomeScreenFields uses RewardViewer from the shop
                // list, and the shop setup uses FeaturedViewer from the home list.
                Roots(HomeScreen.Concat(HomeScreenShop).Concat(HomeScreenAccount));
                HomeScreenFields(); HomeScreenShopFields(); HomeScreenAccountFields();
                break;
            case "Loading": Roots(Loading); LoadingFields(); break;
            case "Engine": Roots(Engine); EngineFields(); break;
            // Any other scene name throws, so LoadScene fails for a scene with no entry here.
            default: throw new ArgumentException("no scene " + scene);
        }
        // This runs after every scene and covers every live AudioManager, including any from an
        // earlier scene that is still alive.
        foreach (AudioManager audio in EngineLoop.Live(typeof(AudioManager))) audio.MasterMixer = new AudioMixer();
    }

    private static void Roots(System.Collections.Generic.IEnumerable<string> names)
    {
        // A name that matches no type makes FindType throw, which stops the scene part-built.
        foreach (string name in names) new GameObject(name).AddComponent(Host.FindType(name));
    }

    private static void HomeScreenFields()
    {
        Pool<FreshItem>(Root<FreshViewer>(), "FreshPool");
        Pool<BookmarkItem>(Root<BookmarkViewer>(), "BookmarkPool");
        Pool<DetailItem>(Root<DetailViewer>(), "DetailPool");
        // The featured carousel below relies on these three items already existing.
        Items<FeaturedItem>(Root<FeaturedViewer>(), "Items", 3);
        // The featured carousel: its images are the featured slots.
        var featured = Root<FeaturedViewer>();
        var carousel = Child<CarouselScroll>(featured, "CarouselScroll");
        Pool<UISprite>(carousel, "DotBGPool");
        carousel.DotBGs = new System.Collections.Generic.List<GameObject>();
        // A UIWidget is added on each featured item's own object, so carousel image i and featured
        // item i are the same object.
        carousel.FeaturedImages = featured.Items.Select(i => i.gameObject.AddComponent<UIWidget>()).ToList();
        Pool<FreshItem>(Root<FilterViewer>(), "BookPool");
        // The filter's own page, closed at first.
        var filterPage = Child<SettingsViewer>(Root<FilterUIListener>(), "PageViewer");
        filterPage.SettingId = "Filter";
        // The filter panel starts closed and gets no back-key listener.
        filterPage.SettingPanel = PopUp(filterPage, "SettingPanel", false);
        // The block pool's prefab carries a GenreViewer, and that viewer gets its own FreshPool,
        // which sits under the prefab object.
        Pool<FreshItem>(Pool<GenreViewer>(Root<GenreBlockViewer>(), "BlockPool").PooledObj.GetComponent<GenreViewer>(), "FreshPool");
        Pool<QuestItemViewer>(Root<QuestViewer>(), "QuestPool");
        Pool<CGItem>(Root<CGViewer>(), "ItemPool");
        Pool<VoucherItem>(Root<VoucherUIViewer>(), "RewardPool");
        Items<UIToggle>(Root<SideMenuToggle>(), "SideToggle", 3);
        Root<FollowUsController>().FBLink = "https://www.facebook.com/renvetra";
        Root<FollowUsController>().IGLink = "https://www.instagram.com/renvetra";

        // Pop-ups: a root that is off until shown, on the back key's list while open; closing plays its
        // close tween, which turns the root off. Labels the pop-up shows live under its root.
        GameObject PopUp(Component owner, string id, bool back, params string[] labels)
        {
            // Each label is made with Child on the owner, which sets the owner's field, and is
            // then moved under the root so it hides with the pop-up.
            var root = new GameObject(id);
            root.transform.SetParent(owner.transform, false);
            root.SetActive(false);
            foreach (string label in labels) Child<UILabel>(owner, label).transform.SetParent(root.transform, false);
            if (!back) return root;
            // With back set, a MenuBackListener with the pop-up's id closes it through a tween
            // that turns the root off after playing forward. It is stored in the owner's
            // BackListener field only when that type has such a field.
            var listener = root.AddComponent<MenuBackListener>();
            listener.MenuId = id;
            listener.CloseMenuTween = root.AddComponent<UIPlayTween>();
            listener.CloseMenuTween.tweenTarget = root;
            listener.CloseMenuTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
            var field = owner.GetType().GetField("BackListener");
            if (field != null) field.SetValue(owner, listener);
            return root;
        }
        UIPlayTween Opener(Component owner, GameObject root)
        {
            // The opener is a separate child of the owner. EnableThenPlay lets it switch the
            // inactive root on before it plays.
            var open = new GameObject("OpenTween").AddComponent<UIPlayTween>();
            open.transform.SetParent(owner.transform, false);
            open.tweenTarget = root;
            open.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            return open;
        }
        var daily = Root<DailyLoginViewer>();
        daily.Container = PopUp(daily, "DailyLogin", true, "LoginDays");
        // The seven items and CurrentItem are created under the viewer and then moved into the
        // container, so they hide with the pop-up.
        Items<DailyLoginItem>(daily, "Items", 7);
        foreach (var item in daily.Items.Append(Child<DailyLoginItem>(daily, "CurrentItem"))) item.transform.SetParent(daily.Container.transform, false);
        var campaign = Root<EventLoginViewer>();
        // The event login pop-up opens through its own tween; the daily one is only given its
        // container.
        campaign.OpenTween = Opener(campaign, PopUp(campaign, "EventLogin", true));
        Pool<DailyLoginItem>(campaign, "Pool");
        var reward = Root<RewardViewer>();
        reward.TweenContainer = Opener(reward, PopUp(reward, "Reward", true, "Quantity", "Description"));
        // News, Rate and Error are made without a back-key listener; Exit has one.
        Root<NewsViewer>().Container = PopUp(Root<NewsViewer>(), "News", false, "Subtitle", "Description");
        Root<ExitViewer>().Container = PopUp(Root<ExitViewer>(), "Exit", true);
        Root<RateViewer>().Container = PopUp(Root<RateViewer>(), "Rate", false);
        Root<ErrorViewer>().Container = PopUp(Root<ErrorViewer>(), "Error", false);
        // The opener is not kept in a field. The Detail pop-up's listener reaches DetailViewer
        // only through a BackListener field, if that type has one.
        Opener(Root<DetailViewer>(), PopUp(Root<DetailViewer>(), "Detail", true));
        // The bookmark notice: off until shown, its close turns it off again.
        var detail = Root<DetailViewer>();
        detail.BookmarkSuccess = PopUp(detail, "BookmarkSuccess", false, "BookmarkNotifLabel");
        Child<UIPlayTween>(detail, "BookmarkTween").tweenTarget = detail.BookmarkSuccess;
        // This notice turns off after a reverse play, while the pop-up closes above turn off after
        // a forward play.
        detail.BookmarkTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
    }

    private static void HomeScreenShopFields()
    {
        Pool<ShopItem>(Root<ShopViewer>(), "KeyPool");
        Pool<ShopItem>(Root<ShopViewer>(), "GemPool");
        Pool<ShopItem>(Root<ShopViewer>(), "SpecialPool");
        // The shop page: closed at first; the featured banners open the same page.
        GameObject Closed(Component owner, string name)
        {
            // A closed object is plain and inactive, with no tween or back-key listener.
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            go.SetActive(false);
            return go;
        }
        var page = Child<SettingsViewer>(Root<ShopUIListener>(), "PageListener");
        page.SettingId = "Shop";
        page.SettingPanel = Closed(page, "SettingPanel");
        // This works only because Build creates FeaturedViewer from the home list before any shop
        // fields are set.
        Root<FeaturedViewer>().ShopViewer = page;
        // Both toggle lists get four entries.
        Items<UIToggle>(Root<ShopTabToggle>(), "TabToggleList", 4);
        Items<UIToggle>(Root<ShopTabToggle>(), "ContentToggle", 4);
        Items<ShopCarouselItem>(Root<ShopCarouselViewer>(), "Items", 3);
        var carousel = Child<CarouselScroll>(Root<ShopCarouselViewer>(), "Carousel");
        Pool<UISprite>(carousel, "DotBGPool");
        carousel.DotBGs = new System.Collections.Generic.List<GameObject>();
        // Unlike the home carousel, these three images are separate objects from the carousel
        // items.
        Items<UIWidget>(carousel, "FeaturedImages", 3);
        // The offer pop-up: closed at first; its close tween turns it off.
        var offer = Root<OfferViewer>();
        offer.Container = Closed(offer, "Container");
        Child<UIPlayTween>(offer, "CloseTween").tweenTarget = offer.Container;
        // The offer container is turned off after the close tween plays forward.
        offer.CloseTween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
    }

    private static void HomeScreenAccountFields()
    {
        // The relogin pop-up: off until its open tween plays it on.
        var open = Child<UIPlayTween>(Child<ReloginOptViewer>(Root<LoginTimerListener>(), "Viewer"), "OpenTween");
        // The tween targets a new inactive object placed beside it under the viewer.
        // EnableThenPlay switches that object on when the tween plays.
        open.tweenTarget = new GameObject("Relogin");
        open.tweenTarget.transform.SetParent(open.transform.parent, false);
        open.tweenTarget.SetActive(false);
        open.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
    }

    private static void LoadingFields()
    {
    }

    private static void EngineFields()
    {
        Items<ChoiceItem>(Root<ChoiceViewer>(), "Items", 4);
        Pool<LogItem>(Root<LogViewer>(), "LogPool");
        // The image choice prefab carries a UIPlayTween beside its ImageChoicesItem.
        Pool<ImageChoicesItem>(Root<ImageChoicesViewer>(), "ItemPool").PooledObj.AddComponent<UIPlayTween>();
        var images = Root<ImageChoicesViewer>();
        foreach (int n in new[] { 1, 2, 3, 4 })
        {
            var container = Child<ImageChoicesContainer>(images, "Container" + n);
            // Container n gets n items; Container3, for example, holds Item0 to Item2.
            container.Items = Enumerable.Range(0, n).Select(i => { var go = new GameObject("Item" + i); go.transform.SetParent(container.transform, false); return go; }).ToArray();
        }
        var questions = Root<QuestionViewer>();
        Pool<UIWidget>(questions, "ScrollBGPool");
        // Each question prefab's QuestionItem gets its own ChoicePool.
        Pool<QuestChoiceItem>(Pool<QuestionItem>(questions, "QuestionPool").PooledObj.GetComponent<QuestionItem>(), "ChoicePool");
        // The faces' default eye and mouth textures (assets of the scene and of the video call prefab).
        var boxes = Root<SayBoxViewer>();
        foreach (string box in new[] { "LeftSayBox", "RightSayBox", "NarratorSayBox", "CGSayBox" })
            Face(Child<FaceAnimator>(Child<SayBoxItem>(boxes, box), "FaceAnimator"));
        // The true argument includes inactive children. The textures are set on the loaded prefab
        // asset itself, so later copies made from it carry them.
        foreach (FaceAnimator face in Resources.Load<GameObject>("Visnov/Video Call").GetComponentsInChildren<FaceAnimator>(true)) Face(face);
        Items<UIFont>(Root<FontSwitcher>(), "DummyFonts", 1);
        // FontSwitcher gets a one-element array whose single font is named "Main Font".
        Root<FontSwitcher>().DummyFonts[0].name = "Main Font";
    }

    /// <summary>
    /// Each face gets blank 8×8 textures for its default eye and mouth.
    /// </summary>
    private static void Face(FaceAnimator face) { face.DefaultEyeTexture = new Texture2D(8, 8); face.DefaultMouthTexture = new Texture2D(8, 8); }

    // ---- helpers ----

    private static T Root<T>() where T : Component { return (T)EngineLoop.Live(typeof(T)).Last(); }

    /// <summary>The child object named after the field, carrying a T, set into the owner's field.</summary>
    private static T Child<T>(Component owner, string field) where T : Component
    {
        var go = new GameObject(field);
        go.transform.SetParent(owner.transform, false);
        var c = go.AddComponent<T>();
        // GetField here finds public instance fields only, so the owner's type must declare a
        // public field with exactly this name.
        owner.GetType().GetField(field).SetValue(owner, c);
        return c;
    }

    /// <summary>An ObjectPool in the owner's field whose prefab is an inactive object carrying a T.</summary>
    private static ObjectPool Pool<T>(Component owner, string field) where T : Component
    {
        var pool = Child<ObjectPool>(owner, field);
        var prefab = new GameObject("PooledObj");
        // The prefab stays inactive under its pool, and four copies are asked for.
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
        // Array fields take the T[] as it is. Other field types, such as List<UIToggle>, are built
        // through a constructor that takes the items; each object is named after the field plus
        // its index, for example "Items0".
        f.SetValue(owner, f.FieldType.IsArray ? (object)items : Activator.CreateInstance(f.FieldType, (IEnumerable)items));
    }
}
