/*
 * Sends gameplay and shop events to Unity Analytics and GameAnalytics together. For chapters,
 * premium choices and replays, it also sends them to the game's own API. Each method sends one or
 * more Unity custom events plus a set of GameAnalytics design events. The design event IDs are
 * colon-separated and nest from general to specific, for example Survey, Survey:book, then
 * Survey:book:chapter. Some methods keep small counters or flags in LocalStorageRepository. Book,
 * chapter and day values are read at call time from AssetsManager, HomeDataManager and
 * PlayerDataManager.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;

public static class MyAnalytics
{
    public static void SendUserId()
    {
        GameAnalyticsSDK.GameAnalytics.SetCustomId(StaticData.PLAYER_ID);
    }

    /// <summary>
    /// Sends only once per eventName on this device. The First_Time+eventName key is set to 1 at
    /// the end, and any later call that finds it at 1 returns at once. A non-empty label adds one
    /// extra field and one deeper design event.
    /// </summary>
    public static void SendFirstTime(string eventName, string label = null)
    {
        bool isFirst = LocalStorageRepository.GetInt("First_Time" + eventName, 0) == 1;
        if (isFirst)
            return;
        if (string.IsNullOrEmpty(label))
        {
            Analytics.CustomEvent("First_Time", new Dictionary<string, object>()
            {
                {eventName, 1},
            });
        }
        else
        {
            Analytics.CustomEvent("First_Time", new Dictionary<string, object>()
            {
                {eventName, 1},
                {label, 1},
            });
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First_Time", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First_Time:" + eventName, 1);
        if (!string.IsNullOrEmpty(label))
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First_Time:" + eventName + ":" + label, 1);
        }
        LocalStorageRepository.SetInt("First_Time" + eventName, 1);
    }
    
    /// <summary>
    /// Produces a two-level design ID pair, eventName and eventName:label, each counted once.
    /// </summary>
    public static void SendIntData(string eventName, string label)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>()
        {
            {label, 1},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName + ":" + label, 1);
    }

    public static void SendDailyLogin(int day)
    {
        Analytics.CustomEvent("Daily Login", new Dictionary<string, object>()
        {
            { "Day_" + day, 1 },
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyLogin", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("DailyLogin:Day_" + day , 1);
    }

    /// <summary>
    /// Sends two Unity events: the energy used under Day_N, and a head count of 1 under
    /// Day_N_people. This lets totals and user counts be read apart, and GameAnalytics gets the
    /// same split.
    /// </summary>
    public static void SendEnergyPerDay(int day, int usedEnergy)
    {
        Analytics.CustomEvent("Energy_Per_Day", new Dictionary<string, object>()
        {
            { "Day_" + day, usedEnergy },
        });
        Analytics.CustomEvent("Energy_Per_Day", new Dictionary<string, object>()
        {
            { "Day_" + day + "_people", 1 },
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Energy_Per_Day", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Energy_Per_Day:Day_" + day + "_people", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Energy_Per_Day:Day_" + day , usedEnergy );
    }

    /// <summary>
    /// Looks up the book to report its Alias, falling back to the raw bookId when HomeDataManager
    /// has no such book. The server call still uses bookId.
    /// </summary>
    public static void SendPremium(string bookId, string chapter, string choice, int usePremium, int useFree)
    {
        Book book = HomeDataManager.GetBook(bookId);
        string bookTitle = bookId;
        if (book != null)
            bookTitle = book.Alias;
        Analytics.CustomEvent("Premium Choice", new Dictionary<string, object>()
        {
            {"Book", bookTitle},
            {"Chapter", chapter},
            {"Choice", choice},
            {"Paid", usePremium},
            {"Free", useFree},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Premium Choice", 1); 
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Premium Choice:" + bookTitle + "_" + chapter, 1); 
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Premium Choice:" + bookTitle + "_" + chapter + ":" + choice, 1); 
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Premium Choice:" + bookTitle + "_" + chapter + ":paid", usePremium); 
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Premium Choice:" + bookTitle + "_" + chapter + ":free", useFree); 
        APIConnector.Instance.Analytic.BuyPremiumChoice(bookId, choice);
    }

    public static void SendSurvey(string bookId, string chapter, string question, string answer)
    {
        Analytics.CustomEvent("Survey", new Dictionary<string, object>()
        {
            {"Book", bookId},
            {"Chapter", chapter },
            {"Question", question },
            {"Answer", answer }
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Survey", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Survey:" + bookId, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Survey:" + bookId + ":" + chapter, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Survey:" + bookId + ":" + chapter + ":" + question + "_" + answer , 1);
    }

    /// <summary>
    /// The chapter argument labels the analytics events, while chapterId is what goes to the
    /// server.
    /// </summary>
    public static void SendRestartChapter(string bookId, string chapter, string chapterId)
    {
        int currDay = GetCurrDay();
        Book book = HomeDataManager.GetBook(bookId);
        string bookTitle = bookId;
        if (book != null)
            bookTitle = book.Alias;
        Analytics.CustomEvent("Restart Chapter", new Dictionary<string, object>()
        {
            {"Book", bookTitle},
            {"Chapter", chapter },
            {"Day_" + currDay, 1 }
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RestartChapter", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RestartChapter:" + bookTitle + "_ch" + chapter, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RestartChapter:" + bookTitle + "_ch" + chapter + ":Day_" + currDay, 1);
        APIConnector.Instance.Analytic.OnReplayChapter(StaticData.PLAYER_ID, bookId, chapterId);
    }

    /// <summary>
    /// Reports the book currently held by AssetsManager rather than looking up bookId. The chapter
    /// number is one above its index, so the first chapter is reported as _ch1.
    /// </summary>
    public static void SendStartChapter(string bookId, string chapterId)
    {
        int currDay = GetCurrDay();
        int chapterKey = AssetsManager.Book.GetChapterIndex(chapterId) + 1; 
        Analytics.CustomEvent("Start Chapter", new Dictionary<string, object>()
        {
            {"Book ID", AssetsManager.Book.Alias},
            {"Chapter ID", chapterKey},
            {"Day_" + currDay, 1 }
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartChapter", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartChapter:" + AssetsManager.Book.Alias + "_ch" + chapterKey, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartChapter:" + AssetsManager.Book.Alias + "_ch" + chapterKey + ":Day_" + currDay, 1);
        APIConnector.Instance.Analytic.OnReadChapter(StaticData.PLAYER_ID, bookId, chapterId);
    }

    public static void SendEndChapter(string bookId, string chapterId)
    {
        // A missing start key defaults to the current time, so reporting goes ahead. An empty
        // value, written below after each report, stops a second report for the same chapter until
        // a new start time is stored.
        if (string.IsNullOrEmpty(LocalStorageRepository.GetString("start_" + chapterId, DateTime.UtcNow.ToString()))) return;
        int currDay = GetCurrDay();
        int chapterKey = AssetsManager.Book.GetChapterIndex(chapterId) + 1; 
        Analytics.CustomEvent("End Chapter", new Dictionary<string, object>()
        {
            {"Book ID", AssetsManager.Book.Alias},
            {"Chapter ID", chapterKey},
            {"Day_" + currDay, 1 }
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EndChapter", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EndChapter:" + AssetsManager.Book.Alias + "_ch" + chapterKey, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EndChapter:" + AssetsManager.Book.Alias + "_ch" + chapterKey + ":Day_" + currDay, 1);

        // Stored in the sortable format, which parses in any culture.
        DateTime dt1 = Convert.ToDateTime(LocalStorageRepository.GetString("start_" + chapterId, DateTime.UtcNow.ToString()));
        // With no stored start, dt1 is close to now and ts is near zero, so the chapter counts as
        // finished within 24 hours.
        TimeSpan ts = DateTime.UtcNow - dt1;
        
        LocalStorageRepository.SetString("start_" + chapterId, string.Empty);

        // Only chapters finished less than 24 hours after their stored start get the extra
        // EndChapter24 events.
        if (ts.TotalHours < 24)
        {
            Analytics.CustomEvent("End Chapter24", new Dictionary<string, object>()
            {
                {"Book ID", AssetsManager.Book.Alias},
                {"Chapter ID", chapterKey},
            });
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EndChapter24", 1);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("EndChapter24:" + AssetsManager.Book.Alias + "_ch" + chapterKey, 1);
        }
        APIConnector.Instance.Analytic.OnFinishChapter(StaticData.PLAYER_ID, bookId, chapterId);
    }

    public static void SendRegMail()
    {
        Analytics.CustomEvent("RegisterMail");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RegisterMail", 1);
    }

    public static void SendLoadData()
    {
        Analytics.CustomEvent("RestoreMail");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("RestoreMail", 1);
    }

    /// <summary>
    /// Unlike the chapter methods, takes the title and chapter exactly as given, with no book
    /// lookup.
    /// </summary>
    public static void SendNoGem(string bookTitle, string bookCh, string choiceId)
    {
        Analytics.CustomEvent("No Gem", new Dictionary<string, object>()
        {
            {"Book", bookTitle},
            {"Chapter ID", bookCh},
            {"Choice", choiceId},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NoGem", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NoGem:" + bookTitle, 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NoGem:" + bookTitle + ":" + bookCh , 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NoGem:" + bookTitle + ":" + bookCh + ":" + choiceId , 1);
    }

    public static void SendReplayBook(string bookId)
    {
        APIConnector.Instance.Analytic.OnReplayBook(bookId);
    }

    /// <summary>
    /// Whole days since the first login, in UTC. The cast truncates the hours before integer
    /// division, so 50.5 hours gives 50 / 24 = 2.
    /// </summary>
    public static int GetCurrDay()
    {
        DateTime dt2 = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
        TimeSpan ts = DateTime.UtcNow - dt2;
        return (int)ts.TotalHours / 24;
    }

    public static void SendPlayStartTime()
    {
        // The hour comes from the server time in player data, not the device clock.
        int hour = PlayerDataManager.Data.TimeServer.Hour;
        Analytics.CustomEvent("Start Time", new Dictionary<string, object>()
        {
            {"Hour", hour}
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartTime", 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartTime:Jam_" + hour, 1);
    }

    /// <summary>
    /// IDs nest from Quest to the filter type and then the object; type 3 gives
    /// Quest:CompleteQuest:Filter_3 followed by :obj.
    /// </summary>
    public static void SendCompleteQuest(int type, string obj)
    {
        Analytics.CustomEvent("Complete Quest", new Dictionary<string, object>()
        {
            {"FilterType", type},
            {"Filter", obj},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:CompleteQuest", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:CompleteQuest:Filter_" + type , 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:CompleteQuest:Filter_" + type + ":" + obj , 1 );
    }

    public static void SendClaimQuest(int type, string obj)
    {
        Analytics.CustomEvent("Claim Quest", new Dictionary<string, object>()
        {
            {"Type", type},
            {"Filter", obj},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:ClaimQuest", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:ClaimQuest:Filter_" + type , 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Quest:ClaimQuest:Filter_" + type + ":" + obj , 1 );
    }

    public static void SendWatchAdsPerDay()
    {
        // Reports the stored ttl_ads count and then resets it to 0, so each call covers only what
        // was counted since the previous one.
        int ads = LocalStorageRepository.GetInt("ttl_ads", 0);
        Analytics.CustomEvent("Watch Free Ads", new Dictionary<string, object>()
        {
            {"User", 1},
            {"Per Day", ads},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:FreeAds", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:FreeAds:PerDay_" + ads, 1 );
        LocalStorageRepository.SetInt("ttl_ads", 0);
    }

    /// <summary>
    /// Does nothing once player data says an IAP was bought. Otherwise it reports the product,
    /// where it was bought from and the stored tap_shop count.
    /// </summary>
    public static void SendFirstIAP(string id, string access)
    {
        if (PlayerDataManager.Data.HasBuyIAP)
            return;
        int taps = LocalStorageRepository.GetInt("tap_shop", 0);
        Analytics.CustomEvent("First IAP", new Dictionary<string, object>()
        {
            {"IAP ID", id},
            {"From", access}
        });
        Analytics.CustomEvent("Tap Until Buy", new Dictionary<string, object>()
        {
            {"TotalTap", taps}
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:FirstBuy", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:FirstBuy:" + id, 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:FirstBuy:" + id + ":" + access, 1 );
        
        
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:TapUntilBuy", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shop:TapUntilBuy:Total_" + taps, 1 );
    }

    /// <summary>
    /// The Unity event carries the session number as a field. The last design event passes it as
    /// the event value rather than in the ID.
    /// </summary>
    public static void SendD0Session(int session)
    {
        Analytics.CustomEvent("D0 Session", new Dictionary<string, object>()
        {
            {"User", 1},
            {"Session", session},
        });
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("D0Session", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("D0Session:User", 1 );
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("D0Session:Session", session);
    }

}
