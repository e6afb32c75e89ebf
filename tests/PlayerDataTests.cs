/*
 * Checks three pieces of player state held in static members: how a partial server reply merges
 * into PlayerDataManager's balances, how BatchManager writes queued and failed purchases to disk
 * and reads them back, and how energy use is filed under the day number counted from the first
 * login. Because the state is static and shared, each test starts from a fresh constructor and
 * Dispose clears the data and energy history afterwards.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Renvetra.Framework.Purchasing.Item;
using UnityEngine;
using Xunit;

/// <summary>The rules of the project's own data classes that the jobs rest on.</summary>
public class PlayerDataTests : IDisposable
{
    public PlayerDataTests()
    {
        EngineLoop.Reset();
        // A new Guid in "N" form names a separate temporary directory for every test instance, so
        // files saved by one test are never loaded by another.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "renvetra-unit-" + Guid.NewGuid().ToString("N")));
        PlayerPrefs.Reload();
    }

    public void Dispose() { PlayerDataManager.Data = null; PlayerDataManager.EnergyHistory = null; }

    [Fact]
    public void ServerRepliesUpdateTheBalancesAndKeepWhatTheyLeaveOut()
    {
        PlayerDataManager.Data = null;
        PlayerDataManager.UpdateData(JObject.Parse("{\"Energy\":3,\"Gem\":40,\"FreeGem\":30,\"PaidGem\":10,\"CoolDown\":120}"));
        // The second reply omits PaidGem and CoolDown and carries energy as "count": Gem goes 40
        // to 55, FreeGem 30 to 45 and Energy 3 to 4, while PaidGem 10 and CoolDown 120 stay from
        // the first reply.
        PlayerDataManager.UpdateGemEnergy(JObject.Parse("{\"Gem\":55,\"FreeGem\":45,\"count\":4}"));

        Assert.Equal(55, PlayerDataManager.Data.Gem);
        Assert.Equal(45, PlayerDataManager.Data.FreeGem);
        Assert.Equal(10, PlayerDataManager.Data.PaidGem);
        Assert.Equal(4, PlayerDataManager.Data.Energy);
        Assert.Equal(120f, PlayerDataManager.Data.CoolDown);
    }

    [Fact]
    public void QueuedAndFailedPurchasesReadBackAsWritten()
    {
        var item = new PurchasingItem("gem_10", PurchasingItemType.Consumable);
        item.SetMetadata("10 gems", "a pack", "USD", "$0.99", 0.99m);
        item.SetTransaction("t-1", "{\"Store\":\"GooglePlay\"}");
        BatchManager.IAPFails = null;
        BatchManager.AddFailIAP(new FailIAPItem { Item = item, FailureReason = "PaymentDeclined", PlayerId = "p1" });
        BatchManager.IAPBatch = new IAPBatch();
        BatchManager.AddIAPBatch(new IAPBatch { PlayerId = "p1", IapId = "gem_10", Receipt = "r-1" });

        // Both are nulled so LoadLocalBatch can only fill them from what the two Add calls wrote
        // to disk.
        BatchManager.IAPFails = null;
        BatchManager.IAPBatch = null;
        BatchManager.LoadLocalBatch();

        FailIAPItem fail = Assert.Single(BatchManager.IAPFails.Fails);
        Assert.Equal("gem_10", fail.Item.Definition.IapID);
        Assert.Equal("$0.99", fail.Item.Metadata.PriceString);
        Assert.Equal("{\"Store\":\"GooglePlay\"}", fail.Item.Transaction.Receipt);
        Assert.Equal("PaymentDeclined", fail.FailureReason);
        Assert.True(BatchManager.IAPFails.HasItem());
        Assert.Equal("gem_10", BatchManager.IAPBatch.IapId);
        Assert.Equal("r-1", BatchManager.IAPBatch.Receipt);
    }

    [Fact]
    public void EnergyIsCountedOnTheDayNumberSinceTheFirstLogin()
    {
        PlayerDataManager.EnergyHistory = null;
        PlayerDataManager.LoadEnergyHistory();
        Assert.Equal(0, MyAnalytics.GetCurrDay());

        // Forty-nine hours before now is 2.04 days, so the current day number becomes 2; the "s"
        // pattern writes a sortable time that does not depend on culture.
        PlayerDataManager.EnergyHistory.FirstLogin = DateTime.UtcNow.AddHours(-49).ToString("s");
        PlayerDataManager.AddUseEnergy();
        PlayerDataManager.AddUseEnergy();
        PlayerDataManager.EnergyHistory = null;
        PlayerDataManager.LoadEnergyHistory();

        Assert.Equal(2, MyAnalytics.GetCurrDay());
        Assert.Equal(2, PlayerDataManager.EnergyHistory.UsedEnergy[2]);
    }
}
