/*
 * Demo MonoBehaviour exercising the SDK. Start initialises Topaz, subscribes to login and logout
 * completion and wires three buttons, while Update maps keys to the same calls plus analytics
 * samples. Login, support e-mail and logout each have both a button and a key. Z and X start and
 * stop a custom session. Return sends custom events and four purchases, using both the dictionary
 * overloads and UserPurchaseManager. The completion handlers only log the outcome.
 */
using Renvetra.Topaz.Core.Utils;
using Renvetra.Topaz.Unity.Analytics.Helpers;
using Renvetra.Topaz.Unity.Managers;
using Renvetra.Topaz.Unity.Utils;
using Assets.Renvetra.Topaz.Login.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Renvetra.Topaz.Unity.Example
{
    public class Example : MonoBehaviour
    {

        public Button LoginButton, SendCSButton, LogoutButton;

        /// <summary>
        /// Empty constructor; Unity creates MonoBehaviours itself, so setup belongs in Start.
        /// </summary>
        public Example()
        {
        }

        public void Start()
        {
            // Test runs Init first, so GameId and RedirectUri are set before any button or key can
            // start authorization.
            Test();
            Topaz.User.OnAuthorizationComplete.AddListener(OnAuthComplete);
            Topaz.User.OnLogoutComplete.AddListener(OnLogoutComplete);
            LoginButton.onClick.AddListener(SendOauth);
            SendCSButton.onClick.AddListener(SendCSEmail);
            LogoutButton.onClick.AddListener(UserLogout);
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Application.Quit has no effect in the Unity editor, only in a built player.
                Application.Quit();
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                Topaz.User.Logout();
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Topaz.User.Auth(Topaz.GameId, Topaz.RedirectUri, "profile offline_access");
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                Topaz.Support.SendAuthenticatedCSEmail();
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                // Custom session data is a string-keyed dictionary of objects; the values here are
                // all strings, including the boolean-like "true".
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("is_finished", "true");
                data.Add("menu", "Menu 1");
                data.Add("region", "Region 1");
                AnalyticsManager.StartNewCustomSession(data);
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                AnalyticsManager.StopCurrentCustomSession();
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                var data = new Dictionary<string, object>();

                data.Add("player_level", 3);
                data.Add("level_complete", 4);
                data.Add("weapon_type", "sword");
                data.Add("monster_type", "something");

                // Event data is passed two ways: as a prepared dictionary and as an inline
                // initializer with the same keys.
                AnalyticsManager.CreateNewCustomEvent("kill_moster", "gorup 1", data);
                AnalyticsManager.CreateNewCustomEvent("kill_moster", "group 1", new Dictionary<string, object>
                {
                    {"player_level", 3 },
                    {"level_complete", 4 },
                    {"weapon_type", "sword" },
                    {"monster_type", "something" }
                });
                // Regular purchases take an in-game currency name, an amount and item-to-quantity
                // pairs. Premium purchases add a real currency code and a payment channel.
                AnalyticsManager.MakeRegularPurchase("diamond", 250, new Dictionary<string, int>
                {
                    {"Item 2", 30 },
                    {"Bosster Pack", 5 }
                });
                AnalyticsManager.MakePremiumPurchase("IDR", 15000, "Credit Card", new Dictionary<string, int>
                {
                    {"Premium Currency", 500 }
                });

                // The int 200 converts implicitly to decimal for the transactionValue parameter.
                var transactionData = new UserPurchaseManager("gold", 200);
                transactionData.AddItem("Item 1", 10);
                transactionData.AddItem("Booster Pack 1", 1);
                AnalyticsManager.MakeRegularPurchase(transactionData);

                // Passing three arguments selects the constructor that sets PaymentChannel; 2.50m
                // is a decimal literal.
                var transactionPremiumData = new UserPurchaseManager("USD", 2.50m, "Bank Credit Card");
                transactionPremiumData.AddItem("Premium Currency", 150);
                AnalyticsManager.MakePremiumPurchase(transactionPremiumData);
            }
        }

        private void SendOauth()
        {
            Topaz.User.Auth(Topaz.GameId, Topaz.RedirectUri, "profile offline_access");
        }

        private void SendCSEmail()
        {
            Topaz.Support.SendAuthenticatedCSEmail();
        }

        private void UserLogout()
        {
            Topaz.User.Logout();
        }

        /// <summary>
        /// Runs after each authorization attempt; only IsAuthenticated decides which line is
        /// logged.
        /// </summary>
        private void OnAuthComplete()
        {
            if (Topaz.User.IsAuthenticated)
            {
                Debug.Log("SSO PAGE: User Authenticated!");
            }
            else
            {
                Debug.LogError("SSO PAGE: User Authenticated ERROR!!");
            }
        }

        /// <summary>
        /// Logout counts as successful when the user is no longer authenticated afterwards.
        /// </summary>
        private void OnLogoutComplete()
        {
            if (!Topaz.User.IsAuthenticated)
            {
                Debug.Log("SSO PAGE: Logout Success");
            }
            else
            {
                Debug.LogError("SSO PAGE: Logout Failed");
            }
        }

        private void Test()
        {
            Topaz.Init(new TopazInitOptions
            {
                GameID = "YOUR_GAME_ID",
                GameSecret = "YOUR_GAME_SECRET",
                AnalyticID = "0",
                AnalyticClientSecretKey = "1n1_dummy_game",
            });
        }
    }
}
