using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>A new player who skipped the tutorial, on the home screen (as HomeTests starts).</summary>
    private static App Home()
    {
        var app = new App();
        Assert.True(app.WaitFor(() => App.Scene == "HomeLoading"));
        StaticData.GO_TUTORIAL = false;
        return app.Wait(15);
    }

    /// <summary>Opens the shop page as its button does; GemItems[1] is then the repeatable 15-gem pack.</summary>
    private static ShopViewer OpenShop(App app)
    {
        App.Get<ShopUIListener>().PageListener.OpenSetting();
        app.Wait(1);
        var shop = App.Get<ShopViewer>();
        Assert.Equal("x15", shop.GemItems[1].Qty.text);
        return shop;
    }

    /// <summary>Taps the item with the store set to take the payment, and sets it back.</summary>
    private static void BuyPaid(App app, ShopItem item)
    {
        UnityPurchasing.StoreAnswersPaid = true;
        try { item.ClickItem(); app.Wait(2); }
        finally { UnityPurchasing.StoreAnswersPaid = false; }
    }

    private static int Sent(string action) { return App.Server.Received.Count(r => r == "vn_platform:" + action); }

    [Fact]
    public void PaidPurchaseCreditsTheGemsOnce()
    {
        using (var app = Home())
        {
            var shop = OpenShop(app);
            int gems = PlayerDataManager.Data.Gem;
            BuyPaid(app, shop.GemItems[1]);
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
            Assert.Equal((gems + 15).ToString(), App.Get<GemViewer>().GemAmount.text);
            Assert.False(shop.Loading.activeSelf);

            // The retry after a lost reply sends the same receipt again: it is not credited twice.
            app.Do("call ShopUIListener[0].RetryPurchaseServer").Wait(2);
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
        }
    }

    [Fact]
    public void UnpaidPurchaseEndsOnTheFailurePath()
    {
        using (var app = Home())
        {
            var shop = OpenShop(app);
            int gems = PlayerDataManager.Data.Gem, sent = Sent("purchase_iap");
            shop.GemItems[1].ClickItem();
            app.Wait(2);
            Assert.Equal(gems, PlayerDataManager.Data.Gem);
            Assert.Equal(sent, Sent("purchase_iap"));
            Assert.False(shop.Loading.activeSelf);
            Assert.True(HomeUIViewer.Instance.IsBackEnabled);

            // A declined payment after a paid one reports no failure with the earlier receipt.
            BuyPaid(app, shop.GemItems[1]);
            sent = Sent("purchase_iap");
            shop.GemItems[1].ClickItem();
            app.Wait(2);
            Assert.Equal(sent, Sent("purchase_iap"));
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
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
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", map.Replace("api.example/=http://127.0.0.1:" + App.Port, "api.example/=http://127.0.0.1:9"));
            try { BuyPaid(app, shop.GemItems[1]); }
            finally { Environment.SetEnvironmentVariable("UNITY_URL_MAP", map); }
            Assert.Equal(gems, PlayerDataManager.Data.Gem);
        }
        using (var app = new App(dir))
        {
            int sent = Sent("purchase_iap");
            app.Wait(20);
            Assert.Equal(sent + 1, Sent("purchase_iap"));
            Assert.Equal(gems + 15, PlayerDataManager.Data.Gem);
            Assert.Equal("HomeScreen", App.Scene);
        }
    }

    /// <summary>The tutorial chapter from its book's detail, at its order choice (Coffee: 2 gems).</summary>
    private static App AtOrder(App app)
    {
        app.Do("call DetailViewer[0].SetUpDetail book5c49a3fb23d70566979531").Wait(1).Do("call DetailViewer[0].PlayBook").Wait(20);
        return app.Do("call VisnovController[0].PlayBlock Order").Wait(3);
    }

    [Fact]
    public void APremiumChoiceWithEnoughGemsIsChargedOnceAndPlaysItsRoute()
    {
        using (var app = AtOrder(Home()))
        {
            System.Console.WriteLine(string.Join("|", App.Labels()));
            int gems = PlayerDataManager.Data.Gem;
            app.Do("call ChoiceItem[0].OnChoiceClicked").Wait(8);
            System.Console.WriteLine(string.Join("|", App.Labels()));
            Assert.Equal(gems - 2, PlayerDataManager.Data.Gem);
            Assert.Equal(1, VisnovSaveManager.BookmarkData.GetVariable("score").IntValue);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
