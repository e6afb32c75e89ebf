/*
 * Uses the analytics SDK from plain code, with no scene needed. StartExample runs Topaz.Init,
 * changes the HTTP send time, then records two custom events and four purchases. Purchases come in
 * two forms: an inline dictionary of item names to counts, or a UserPurchaseManager filled with
 * AddItem. Each form is shown once for a regular purchase in a game currency and once for a
 * premium purchase with a real currency and a payment method.
 */
using Renvetra.Topaz.Unity.Managers;
using Renvetra.Topaz.Unity.Analytics.Helpers;
using System.Collections.Generic;
using Renvetra.Topaz.Unity.Utils;

namespace Renvetra.Topaz.Unity.Analytics.Example
{
    public static class AnalyticExample
    {
        public static void StartExample()
        {
            // Unlike ExampleMono, this passes no RenvetraID.
            Topaz.Init(new TopazInitOptions()
            {
                GameID = "some game id",
                GameSecret = "some game secret",
                AnalyticID = "0",
                AnalyticClientSecretKey = "1n1_dummy_game",
                RenvetraID = null
            });

            // Called right after Init and before any event is recorded.
            AnalyticsManager.ChangeHttpSendTime(45f);

            // Example of custom event
            Dictionary<string, object> eventData = new Dictionary<string, object>()
            {
                { "player_level", 3},
                { "level_complete", 4 },
                { "weapon_type", "sword" },
                { "monster_type", "something" }
            };

            // Sends the same attribute set twice: once from the prepared dictionary and once from
            // an inline literal, each with its own group string.
            AnalyticsManager.CreateNewCustomEvent("kill_moster", "gorup 1", eventData);
            AnalyticsManager.CreateNewCustomEvent("kill_moster", "group 1", new Dictionary<string, object>()
            {
                { "player_level", 3},
                { "level_complete", 4 },
                { "weapon_type", "sword" },
                { "monster_type", "something" }
            });

            // Example of revenue purchasing
            AnalyticsManager.MakeRegularPurchase("diamond", new decimal(250), new Dictionary<string, int> {
                { "Item 2", 30 },
                { "Bosster Pack", 5 }
            });

            AnalyticsManager.MakePremiumPurchase("IDR", new decimal(15000), "Credit Card", new Dictionary<string, int> {
                { "Premium Currency", 500 }
            });

            // The object form: currency and amount go in the constructor, then AddItem adds each
            // named item with its count.
            UserPurchaseManager regularPurchase = new UserPurchaseManager("gold", new decimal(200));
            regularPurchase.AddItem("Item 1", 10);
            regularPurchase.AddItem("Booster Pack 1", 1);

            AnalyticsManager.MakeRegularPurchase(regularPurchase);

            UserPurchaseManager premiumPurchase = new UserPurchaseManager("USD", 2.50m, "Bank Credit Card");
            premiumPurchase.AddItem("Premium Currency", 150);

            AnalyticsManager.MakePremiumPurchase(premiumPurchase);
        }
    }
}
