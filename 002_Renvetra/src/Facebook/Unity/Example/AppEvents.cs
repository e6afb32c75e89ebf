/*
 * Draws a button that logs an unlocked-achievement app event carrying a description parameter,
 * then writes a log line pointing at the app's analytics page.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example {
  internal class AppEvents : MenuBase {
    protected override void GetGui() {
        if (this.Button("Log FB App Event")) {
            this.Status = "Logged FB.AppEvent";

            var param = new Dictionary<string,object>() {
                { AppEventParameterName.Description, "Clicked 'Log AppEvent' button" }
            };

            var eventName = AppEventName.UnlockedAchievement;

            // A null sum logs the event with no numeric value attached.
            float? sum = null;

            FB.LogAppEvent(eventName, sum, param);

            LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
        }
    }
  }
}
