/*
 * Checks home-screen behaviour for a new player. Each test builds an App on a fresh data folder,
 * sets the static flags the app would set for such a player once the HomeLoading scene appears,
 * and then waits for home. Tests call viewer methods through host commands or directly, change
 * book, bookmark and news data held in static managers, and read results back from
 * PlayerDataManager, viewer labels, active pop-ups and EngineLoop.Errors.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The home screen: its pop-up queue, rewards, quests, vouchers and the book detail's restarts.</summary>
public class HomeTests
{
    /// <summary>A new player who skipped the tutorial, on the home screen; bonus and reward set as the app sets them.</summary>
    private static App Home(bool readingReward = false, int bindingBonus = 0)
    {
        // With no folder given, App makes a new data folder, so every test here starts as a player
        // with no saved data.
        var app = new App();
        // Polls for at most 40 half-second waits; the App constructor resets every static, so the
        // flags are set only after it, on HomeLoading and before the 15-second wait that reaches
        // home.
        for (int i = 0; i < 40 && App.Scene != "HomeLoading"; i++) app.Wait(0.5f);
        StaticData.GO_TUTORIAL = false;
        StaticData.GET_REWARD = readingReward;
        StaticData.BONUS_BINDING = bindingBonus;
        return app.Wait(15);
    }

    private static bool Open(Component viewer, string popUp) { return viewer.transform.Find(popUp).gameObject.activeSelf; }

    [Fact]
    public void TheQueueStartsItsPopUpsInTurnAndPassesEmptyOnes()
    {
        // With both flags set, the queue shows the reading reward, then the binding reward, then
        // the daily login, then the event login, each after the previous one is closed, and ends
        // without showing news.
        using (var app = Home(readingReward: true, bindingBonus: 5))
        {
            Assert.Equal("HomeScreen", App.Scene);
            var reward = App.Get<RewardViewer>();
            Assert.True(Open(reward, "Reward"));
            Assert.StartsWith("Hadiah membaca", reward.Description.text);
            Assert.False(Open(App.Get<DailyLoginViewer>(), "DailyLogin"));

            app.Wait(1.2f).Do("key Escape").Wait(1.2f);
            Assert.True(Open(reward, "Reward"));
            Assert.Equal("Terima kasih sudah mendaftar!", reward.Description.text);

            app.Do("key Escape").Wait(1.2f);
            Assert.False(Open(reward, "Reward"));
            Assert.True(Open(App.Get<DailyLoginViewer>(), "DailyLogin"));
            Assert.Equal("1", App.Get<DailyLoginViewer>().LoginDays.text);

            app.Do("call DailyLoginViewer[0].ClickClaim").Do("key Escape").Wait(1.2f);
            Assert.True(Open(App.Get<EventLoginViewer>(), "EventLogin"));
            app.Do("call EventLoginViewer[0].ClickClaim").Do("key Escape").Wait(1.2f);
            Assert.False(Open(App.Get<EventLoginViewer>(), "EventLogin"));
            Assert.False(App.Get<NewsViewer>().Container.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void TheDailyLoginClaimCreditsItsReward()
    {
        using (var app = Home())
        {
            Assert.Equal("1", App.Get<DailyLoginViewer>().LoginDays.text);
            // No wait follows the claim, so the gem total and its label must already be updated
            // when the call returns.
            app.Do("call DailyLoginViewer[0].ClickClaim");
            // Start 5 gems, day one of the daily login 1 gem, day one of the campaign 2 gems.
            Assert.Equal(8, PlayerDataManager.Data.Gem);
            Assert.Equal("8", App.Get<GemViewer>().GemAmount.text);
            Assert.True(LoginManager.LoginData.HasShownBonus);
        }
    }

    [Fact]
    public void AVoucherCreditsItsRewardOnceAndAWrongOrEmptyCodeDoesNot()
    {
        using (var app = Home())
        {
            int sent = App.Server.Received.Count(a => a == "vn_platform:claim_voucher");
            // The first claim uses an empty code and must send no claim_voucher request at all.
            app.Do("set VoucherUIViewer[0].Input.value ").Do("call VoucherUIViewer[0].ClickClaim").Wait(1);
            Assert.Equal(sent, App.Server.Received.Count(a => a == "vn_platform:claim_voucher"));

            // A wrong code shows the error pop-up and leaves gems at 8.
            app.Do("set VoucherUIViewer[0].Input.value NOPE").Do("call VoucherUIViewer[0].ClickClaim").Wait(1);
            Assert.True(ErrorViewer.Instance.Container.activeSelf);
            Assert.Equal(8, PlayerDataManager.Data.Gem);

            // Closing the error first means the error check after the repeated claim below can
            // only pass on a new error.
            app.Do("call ErrorViewer[0].DeactivateMenu");
            // A valid code adds 5 gems, 8 to 13, with energy at 3 and the reward label and gem
            // counter matching; claiming it again fails and credits nothing.
            app.Do("set VoucherUIViewer[0].Input.value WELCOME").Do("call VoucherUIViewer[0].ClickClaim").Wait(1);
            Assert.Equal(13, PlayerDataManager.Data.Gem);
            Assert.Equal(3, PlayerDataManager.Data.Energy);
            Assert.Equal("Selamat kamu berhasil mendapatkan 5 Diamond(s)!", App.Get<VoucherUIViewer>().Reward.text);
            Assert.Equal("13", App.Get<GemViewer>().GemAmount.text);

            app.Do("call VoucherUIViewer[0].ClickClaim").Wait(1);
            Assert.True(ErrorViewer.Instance.Container.activeSelf);
            Assert.Equal(13, PlayerDataManager.Data.Gem);
        }
    }

    [Fact]
    public void ACompletedQuestIsClaimedOnceForItsReward()
    {
        using (var app = Home())
        {
            var login = EngineLoop.Live(typeof(QuestItemViewer)).Cast<QuestItemViewer>().Single(q => q.gameObject.activeSelf && q.Description.text == "Log in today");
            Assert.True(login.ClaimButton.activeSelf);
            login.ClickClaim();
            app.Wait(2);
            // The reward is credited and announced by the reward pop-up, and the quest item then
            // shows as claimed.
            Assert.Equal(10, PlayerDataManager.Data.Gem);
            Assert.Equal("Hadiah menyelesaikan quest", App.Get<RewardViewer>().Description.text);
            Assert.True(login.Claimed.activeSelf);
        }
    }

    [Fact]
    public void RestartingAChapterSpendsEnergyAndOpensTheBook()
    {
        using (var app = Home())
        {
            // A reader who has reached the first chapter: the detail enables restart.
            app.Do("call DetailViewer[0].SetUpDetail bookNightTrain");
            // The detail is set up before and after LastChapter is changed, so the second setup
            // sees a reader who reached the first chapter and enables the restart collider.
            HomeDataManager.Bookmarks.GetBookmarkById("bookNightTrain").LastChapter = "chTrain1";
            app.Do("call DetailViewer[0].SetUpDetail bookNightTrain");
            Assert.True(App.Get<DetailViewer>().RestartCollider.enabled);
            app.Do("call DetailViewer[0].RestartChapter").Wait(3);
            // Energy reads 1 after the restart; three seconds in, the scene may still be Loading
            // or already Engine, so both are accepted.
            Assert.Equal(1, PlayerDataManager.Data.Energy);
            Assert.Contains(App.Scene, new[] { "Loading", "Engine" });
        }
    }

    [Fact]
    public void ABookmarkSetInTheDetailIsListedWhenTheDetailCloses()
    {
        using (var app = Home())
        {
            var detail = App.Get<DetailViewer>();
            app.Do("call DetailViewer[0].SetUpDetail bookGarden");
            // The back listener is activated by hand so the Escape below closes the detail through
            // it, after which the new bookmark must be listed.
            detail.BackListener.gameObject.SetActive(true);
            app.Do("set DetailViewer[0].Bookmark.value True").Do("call DetailViewer[0].ClickBookmark").Wait(1);
            Assert.Equal("Ditambahkan ke Bookmark", detail.BookmarkNotifLabel.text);
            app.Do("key Escape").Wait(1);
            Assert.False(detail.BackListener.gameObject.activeSelf);
            Assert.Contains(EngineLoop.Live(typeof(BookmarkItem)).Cast<BookmarkItem>(), b => b.gameObject.activeSelf && b.BookId == "bookGarden");
        }
    }

    [Fact]
    public void FollowingOnInstagramGivesItsRewardOnReturnAndHidesTheBadge()
    {
        using (var app = Home())
        {
            app.Do("call FollowUsViewer[0].ClickInstagram").Wait(1);
            Assert.Equal("Terima kasih sudah mengikuti Instagram kami", App.Get<RewardViewer>().Description.text);
            // Returning from the link credits the reward at once: gems reach 11 and the badge on
            // the button is hidden.
            Assert.Equal(11, PlayerDataManager.Data.Gem);
            Assert.False(App.Get<FollowUsViewer>().IGGem.activeSelf);
        }
    }

    [Fact]
    public void TheDetailOfACompletedBookPlaysFromItsBookmarkedChapter()
    {
        using (var app = Home())
        {
            // A completed book of five chapters, bookmarked at its fourth.
            var detail = App.Get<DetailViewer>();
            app.Do("call DetailViewer[0].SetUpDetail bookGarden");
            // Chapters 3 to 5 are appended to the book's in-memory list, and the bookmark is moved
            // to chGarden4 before the detail is set up again.
            for (int i = 3; i <= 5; i++) HomeDataManager.GetBook("bookGarden").ChapterList.Add(new ChapterHeader { BookId = "bookGarden", Id = "chGarden" + i });
            HomeDataManager.Bookmarks.GetBookmarkById("bookGarden").LastChapter = "chGarden4";
            // The detail is rebuilt and its scroll handler called, so the labels reflect the
            // five-chapter list and the fourth-chapter bookmark.
            app.Do("call DetailViewer[0].SetUpDetail bookGarden").Do("call DetailViewer[0].OnScrollChanged");
            Assert.Equal("PLAY", detail.ButtonLabel.text);
            Assert.Equal("Chapter 4 dari 5", detail.ChapterLabel.text);
        }
    }

    [Fact]
    public void TheGalleryOfABookWithoutAPictureListShowsItsEmptyState()
    {
        using (var app = Home())
        {
            HomeDataManager.GetBook("bookGarden").CGList = null;
            app.Do("call DetailViewer[0].SetUpDetail bookGarden").Do("call CGViewer[0].PrepareCGs").Wait(1);
            Assert.True(App.Get<CGViewer>().EmptyContainer.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void TheNewsClockSurvivesACultureChangeAndANewsPictureThatFailsPassesTheQueue()
    {
        using (var app = Home())
        {
            var news = App.Get<NewsController>();
            PlayerPrefs.SetInt("has_play", 1);
            // The news clock must give the same answer under en-US and ar-SA, whose date
            // conventions differ.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Assert.False(news.IsNotifAvailable());
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
            try { Assert.False(news.IsNotifAvailable()); }
            finally { Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; }

            // Ten hours later; the news picture is gone from the server.
            PlayerPrefs.SetString("g_survey", "2020-01-01");
            // The changed link makes the first news picture fail to load; OnFinish must still run
            // within two seconds, so the queue moves on.
            HomeDataManager.News.List[0].ImageLink += ".gone";
            bool finished = false;
            news.QueueItem.OnFinish = () => finished = true;
            app.Do("call NewsController[0].QueueNews").Wait(2);
            Assert.True(finished);
        }
    }

    [Fact]
    public void ASurveyLinkWithPlainHttpOpensAsItIs()
    {
        using (var app = Home())
        {
            string opened = null;
            // urlOpened is subscribed only around the click, so the handler sees just the URL this
            // click opens, which must match the stored plain-http link exactly.
            System.Action<string> open = url => opened = url;
            HomeDataManager.News.List.Single(n => n.Type == 2).Link = "http://survey.studio.example/s/1";
            Application.urlOpened += open;
            app.Do("call SurveyViewer[0].ClickSurvey");
            Application.urlOpened -= open;
            Assert.Equal("http://survey.studio.example/s/1", opened);
        }
    }
}
