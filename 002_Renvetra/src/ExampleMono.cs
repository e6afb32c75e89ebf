/*
 * Drives the analytics SDK from keyboard input in a Unity scene. Start runs Topaz.Init once. After
 * that, Update polls keys every frame: Z starts a custom session with three attributes, X stops
 * it, and Return sends two custom events and four purchase records. The AnalyticsManager calls in
 * Update come after the Init in Start, which Unity runs before the first Update.
 */
using Renvetra.Topaz.Unity;
using Renvetra.Topaz.Unity.Analytics.Helpers;
using Renvetra.Topaz.Unity.Managers;
using Renvetra.Topaz.Unity.Utils;
using System.Collections.Generic;
using UnityEngine;

public class ExampleMono : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Debug.Log(Application.persistentDataPath);

        Topaz.Init(new TopazInitOptions()
        {
            GameID = "some game id",
            GameSecret = "some game secret",
            AnalyticID = "0",
            AnalyticClientSecretKey = "1n1_dummy_game",
            RenvetraID = "tpz.YOUR_ID_HERE"
        });

    }

    // Update is called once per frame
    void Update()
    {

        // GetKeyDown is true only on the frame the key goes down, so holding Z makes one call per
        // press.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Every value here is a string, including the flag, while the Return branch puts
            // numbers in the same dictionary type.
            Dictionary<string, object> eventData = new Dictionary<string, object>()
            {
                { "is_finished", "true" },
                { "menu", "Menu 1" },
                { "region", "Region 1" }
            };

            AnalyticsManager.StartNewCustomSession(eventData);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            AnalyticsManager.StopCurrentCustomSession();
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Example of custom event
            Dictionary<string, object> eventData = new Dictionary<string, object>()
            {
                { "player_level", 3},
                { "level_complete", 4 },
                { "weapon_type", "sword" },
                { "monster_type", "something" }
            };

            // Sends the same attribute set twice: once from the dictionary built above and once
            // from an inline literal, each with its own group string.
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

            // The same kind of call as above, built as an object: currency and amount go in the
            // constructor, then each AddItem adds a named item and its count, here 10 and 1.
            UserPurchaseManager regularPurchase = new UserPurchaseManager("gold", new decimal(200));
            regularPurchase.AddItem("Item 1", 10);
            regularPurchase.AddItem("Booster Pack 1", 1);

            AnalyticsManager.MakeRegularPurchase(regularPurchase);

            // The three-argument constructor adds a payment method label for the premium purchase,
            // and 2.50m keeps the amount a decimal.
            UserPurchaseManager premiumPurchase = new UserPurchaseManager("USD", 2.50m, "Bank Credit Card");
            premiumPurchase.AddItem("Premium Currency", 150);

            AnalyticsManager.MakePremiumPurchase(premiumPurchase);
        }
    }
}
