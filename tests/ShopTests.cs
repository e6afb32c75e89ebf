/*
 * Buys gems, premium choices, energy and offers through the app's shop components and checks the
 * balances in PlayerDataManager against the count of each action the server received.
 * UnityPurchasing.StoreAnswersPaid decides whether a store purchase is paid; BuyPaid sets it
 * around one tap and leaves it false for the taps that follow. The server's player record is
 * reached by reflection so a test can change its gems or energy before the app asks. A purchase
 * made while the api host is redirected is checked again in a second App started on the same data
 * directory.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    private const string Book = "book5c49a3fb23d70566979531";

    /// <summary>A new player past the tutorial, at home.</summary>
    private static App Home()
    {
        var app = new App();
        // Unlike Reading in ReadingTests, this fails the test if HomeLoading is never reached.
        Assert.True(app.WaitFor(() => App.Scene == "HomeLoading"));
        StaticData.GO_TUTORIAL = false;
        return app.Wait(15);
    }

    /// <summary>The shop page, opened as its button does.</summary>
    private static ShopViewer OpenShop(App app)
    {
        App.Get<ShopUIListener>().PageListener.OpenSetting();
        app.Wait(1);
        var shop = App.Get<ShopViewer>();
        // The second gem item must show x15, the quantity the purchase tests expect added to Gem.
        Assert.Equal("x15", shop.GemItems[1].Qty.text);
        return shop;
    }

    /// <summary>Taps the item, the store set to pay.</summary>
    private static void BuyPaid(App app, ShopItem item)
    {
        UnityPurchasing.StoreAnswersPaid = true;
        // finally clears the flag even if the tap throws, so later taps in the same test are not
        // paid.
        try { item.ClickItem(); app.Wait(2); }
        finally { UnityPurchasing.StoreAnswersPaid = false; }
    }

    /// <summary>The player on the server stand-in.</summary>
    internal static GameServer.Player Player()
    {
        // _state is a private instance field read by reflection; the player is looked up under
        // StaticData.PLAYER_ID, the id the app is using.
        var state = typeof(GameServer.Server).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance);
        return ((GameServer.State)state.GetValue(App.Server)).Players[StaticData.PLAYER_ID];
    }

    /// <summary>
    /// Counts exact entries, so tests compare a count taken before a step with one taken after it.
    /// </summary>
    private static int Sent(string action) => App.Server.Received.Count(r => r == "vn_platform:" + action);

    [Fact]
    public void APurchaseIsCreditedOnceAndOnlyWhenPaid()
    {
        using (var app = Home())
        {
            var shop = OpenShop(app);
            int gems = PlayerDataManager.Data.Gem, sent = Sent("purchase_iap");
            // Without BuyPaid the store declines: no purchase_iap is sent and the loading overlay
            // is hidden again.
            shop.GemItems[1].ClickItem();
            app.Wait(2);
            Assert.Equal(sent, Sent("purchase_iap"));
            Assert.False(shop.Loading.activeSelf);

            BuyPaid(app, shop.GemItems[1]);
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
            // The retry after a lost reply resends the receipt: not credited twice.
            app.Do("call ShopUIListener[0].RetryPurchaseServer").Wait(2);
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);

            // A declined payment after a paid one reports no failure with the old receipt.
            sent = Sent("purchase_iap");
            shop.GemItems[1].ClickItem();
            app.Wait(2);
            Assert.Equal(sent, Sent("purchase_iap"));
        }
    }

    [Fact]
    public void PurchaseKeptOfflineIsSentAtTheNextHomeLoading()
    {
        string dir;
        int gems;
        using (var app = Home())
        {
            var shop = OpenShop(app);
            gems = PlayerDataManager.Data.Gem;
            dir = App.DataDir;
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            // The api host is pointed at port 9 for the paid purchase only, so the server is not
            // reached and no gems are added.
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map.Replace("api.example/=http://127.0.0.1:" + App.Port, "api.example/=http://127.0.0.1:9"));
            try { BuyPaid(app, shop.GemItems[1]); }
            finally { Environment.SetEnvironmentVariable("UNITY_URL_MAP", map); }
            Assert.Equal(gems, PlayerDataManager.Data.Gem);
        }
        using (var app = new App(dir))
        {
            // Counted before the twenty seconds of start-up in which the kept purchase must be
            // sent once and credit the 15 gems.
            int sent = Sent("purchase_iap");
            app.Wait(20);
            Assert.Equal(sent + 1, Sent("purchase_iap"));
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
        }
    }

    /// <summary>
    /// No wait follows PlayBook; each caller waits as long as it needs.
    /// </summary>
    private static App Play(App app) => app.Do("call DetailViewer[0].SetUpDetail " + Book).Wait(1).Do("call DetailViewer[0].PlayBook");

    /// <summary>The tutorial chapter at its order choice (Coffee: 2 gems).</summary>
    private static App AtOrder(App app) => Play(app).Wait(20).Do("call VisnovController[0].PlayBlock Order").Wait(3);

    [Fact]
    public void APremiumChoiceIsChargedOnceAndPlaysItsRoute()
    {
        using (var app = AtOrder(Home()))
        {
            int gems = PlayerDataManager.Data.Gem;
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(8);
            Assert.Equal(gems - 2, PlayerDataManager.Data.Gem);
            Assert.Contains("Which coat?", App.Labels());

            // Owned now: chosen again after a return home, it plays with no charge.
            int sent = Sent("buy_premium_choice");
            // Back home, the book is opened and Order played again; choosing Coffee once more
            // sends buy_premium_choice one more time, yet Gem stays at gems - 2.
            AtOrder(app.Do("call VNMenuViewer[0].BackToHome").Wait(10)).Do("call ChoiceItem[0].OnChoiceClicked").Wait(8);
            Assert.Equal(sent + 1, Sent("buy_premium_choice"));
            Assert.Equal(gems - 2, PlayerDataManager.Data.Gem);
            Assert.DoesNotContain("Coffee", App.Labels());
            Assert.Empty(EngineLoop.Errors);
        }
    }

    [Fact]
    public void APremiumChoiceWithoutGemsShowsAnOfferToBuy()
    {
        using (var app = AtOrder(Home()))
        {
            // One free gem is fewer than Coffee's two.
            Player().FreeGem = 1; // the server answers 7007
            int gems = PlayerDataManager.Data.Gem, energy = PlayerDataManager.Data.Energy;
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(3);
            var offer = ChoiceErrorViewer.Instance;
            Assert.True(offer.Container.activeSelf);
            Assert.Equal("x8", offer.Item.Qty.text); // the first pop-up offer, 8 keys
            Assert.Equal(gems, PlayerDataManager.Data.Gem);
            BuyPaid(app, offer.Item);
            // The offer adds 8 energy while Gem stays as it was, since the choice was never paid
            // for.
            Assert.Equal(energy + 8, PlayerDataManager.Data.Energy);
            Assert.False(offer.Container.activeSelf);
        }
    }

    [Fact]
    public void NoEnergyLeadsToTheShopWhereAnAdGivesEnergy()
    {
        using (var app = Home())
        {
            // With no free energy, PlayBook shows the no-energy pop-up instead of the Engine
            // scene.
            Player().FreeEnergy = 0;
            Play(app).Wait(3);
            Assert.True(NoEnergyUIViewer.Instance.Container.activeSelf);
            app.Do("call NoEnergyUIViewer[0].ClickBuy").Wait(1);
            Assert.True(App.Get<ShopUIListener>().PageListener.SettingPanel.activeSelf);
            int energy = PlayerDataManager.Data.Energy;
            // One ad adds one energy; Escape then leaves the shop before the book is played again.
            app.Do("call AdsItem[0].ClickAd").Wait(2).Do("key Escape").Wait(2);
            Assert.Equal(energy + 1, PlayerDataManager.Data.Energy);
            app.Do("call DetailViewer[0].PlayBook").Wait(20);
            Assert.Equal("Engine", App.Scene);
        }
    }

    [Fact]
    public void TheOfferPopUpSurvivesAFailureAndClosesWhenBought()
    {
        using (var app = Home())
        {
            // The daily and event login rewards are claimed and each pop-up closed with Escape,
            // 1.2 seconds apart, before the offer is used.
            app.Do("call DailyLoginViewer[0].ClickClaim").Do("key Escape").Wait(1.2f).Do("call EventLoginViewer[0].ClickClaim").Do("key Escape").Wait(1.2f);
            var offer = App.Get<OfferViewer>();
            int done = 0;
            // Counts OnFinish calls of the queued offer: the declined purchase must not finish it,
            // and the paid one must finish it exactly once.
            OfferListener.Instance.QueueItem.OnFinish += () => done++;
            offer.Item.ClickItem();
            app.Wait(2);
            Assert.True(offer.Container.activeSelf);
            Assert.False(offer.Loading.activeSelf);
            BuyPaid(app, offer.Item);
            Assert.False(offer.Container.activeSelf);
            Assert.Equal(1, done);
        }
    }
}
