/*
 * Static helpers that turn game events into custom analytics events through
 * AnalyticsManager.CreateNewCustomEvent. Every call passes "ds_vn" as the second argument, plus a
 * dictionary of named values. The play, replay, restart, session, finish and premium events look
 * up the book with HomeDataManager.GetBook and report its Alias as book_id when it is not empty,
 * and the raw id otherwise. Replay and restart each send a play_chapter event as well, so they
 * also count as plays. No state is kept between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Renvetra.Topaz.Unity;
using Renvetra.Topaz.Unity.Managers;

public static class TopazAnalytics {
    /// <summary>
    /// Sends one pair when label2 is null or empty and two pairs otherwise; value2 is dropped
    /// unless a second label is given.
    /// </summary>
    public static void SendIntData(string title, string label1, int value1, string label2 = "", int value2 = 0)
    {
        if (string.IsNullOrEmpty(label2))
        {
            // If label1 and label2 were equal, the dictionary initializer would throw on the
            // duplicate key, so the two labels must differ.
            AnalyticsManager.CreateNewCustomEvent(title, "ds_vn", new Dictionary<string, object>() { { label1, value1 } });
        }
        else
        {
            AnalyticsManager.CreateNewCustomEvent(title, "ds_vn", new Dictionary<string, object>() { { label1, value1 }, { label2, value2 } });
        }
    }

    /// <summary>
    /// Works like SendIntData but with string values; for example, ("x","a","1") sends {a:"1"}.
    /// </summary>
    public static void SendStringData(string title, string label1, string value1, string label2="", string value2="")
    {
        if (string.IsNullOrEmpty(label2))
        {
            AnalyticsManager.CreateNewCustomEvent(title, "ds_vn", new Dictionary<string, object>() { { label1, value1 } });
        }
        else
        {
            AnalyticsManager.CreateNewCustomEvent(title, "ds_vn", new Dictionary<string, object>() { { label1, value1}, {label2, value2} });
        }
    }
    
    public static void SendDailyLogin(int day)
    {
        AnalyticsManager.CreateNewCustomEvent("daily_login", "ds_vn", new Dictionary<string, object>() { { "day", day } });
    }

    public static void SendPlayChapter(string bookId, string authorId, string chapterId, int chapterIndex)
    {
        // A null book or an empty Alias keeps the raw bookId as the reported id.
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }

        AnalyticsManager.CreateNewCustomEvent("play_chapter", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "author_id", authorId }, { "chapter_id", chapterId }, {"chapter_index", chapterIndex} });
    }

    public static void SendReplayChapter(string bookId, string authorId, string chapterId, int chapterIndex)
    {
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }

        AnalyticsManager.CreateNewCustomEvent("replay_chapter", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "author_id", authorId }, { "chapter_id", chapterId }, { "chapter_index", chapterIndex } });
        // The raw bookId is passed on, and SendPlayChapter resolves the alias again by itself.
        SendPlayChapter(bookId, authorId, chapterId, chapterIndex);
    }

    public static void SendRestartBook(string bookId, string authorId, string chapterId, int chapterIndex)
    {
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }

        // The restart event carries only the book and author; the chapter fields go only into the
        // play_chapter event sent after it.
        AnalyticsManager.CreateNewCustomEvent("restart_book", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "author_id", authorId } });
        SendPlayChapter(bookId, authorId, chapterId, chapterIndex);
    }

    public static void SendSessionChapter(string bookId, string authorId, string chapterId, int chapterIndex, float time)
    {
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }

        // The session value is the float passed in, in whatever unit the caller measured.
        AnalyticsManager.CreateNewCustomEvent("session_chapter", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "author_id", authorId }, { "chapter_id", chapterId }, { "chapter_index", chapterIndex }, { "session", time } });
    }

    public static void SendFinishChapter(string bookId, string authorId, string chapterId, int chapterIndex)
    {
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }

        AnalyticsManager.CreateNewCustomEvent("finish_chapter", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "author_id", authorId }, { "chapter_id", chapterId }, { "chapter_index", chapterIndex } });
    }

    public static void SendEnergyPerDay(int day, int usedEnergy)
    {
        AnalyticsManager.CreateNewCustomEvent("energy_per_day", "ds_vn", new Dictionary<string, object>() { { "day", day }, { "used_energy", usedEnergy} });
    }

    public static void SendPremium(string bookId, string chapter, string choice, int usePremium, int useFree)
    {
        Book book = HomeDataManager.GetBook(bookId);
        var id = bookId;
        if (book != null && !string.IsNullOrEmpty(book.Alias))
        {
            id = book.Alias;
        }
        // usePremium and useFree are sent under the keys paid and free.
        AnalyticsManager.CreateNewCustomEvent("buy_premium", "ds_vn", new Dictionary<string, object>() { { "book_id", id }, { "chapter", chapter }, { "choice", choice }, { "paid", usePremium }, { "free", useFree } });
    }

    public static void SendSurvey(string bookId, string chapter, string question, string answer)
    {
        // Sends bookId as given, with no alias lookup.
        AnalyticsManager.CreateNewCustomEvent ("survey", "ds_vn", new Dictionary<string, object> () { { "book_id", bookId }, { "chapter", chapter }, { "question", question }, { "answer", answer } });
    }

    public static void SendNoGem(string bookTitle, string bookCh, string choiceId)
    {
        // The bookTitle argument is sent under the book_id key, with no alias lookup.
        AnalyticsManager.CreateNewCustomEvent ("no_gem", "ds_vn", new Dictionary<string, object> { {"book_id", bookTitle}, {"chapter", bookCh}, {"choice", choiceId}});
    }

    public static void SendPlayStartTime () {
        // The hour comes from the stored server time, not the device clock.
        int hour = PlayerDataManager.Data.TimeServer.Hour;
        AnalyticsManager.CreateNewCustomEvent ("start_time", "ds_vn", new Dictionary<string, object> { { "hour", hour } });
    }

    public static void SendCompleteQuest (int type, string obj) {
        AnalyticsManager.CreateNewCustomEvent ("complete_quest", "ds_vn", new Dictionary<string, object> () { { "type", type }, { "filter", obj } });
    }

    public static void SendClaimQuest (int type, string obj) {
        AnalyticsManager.CreateNewCustomEvent ("claim_quest", "ds_vn", new Dictionary<string, object> () { { "type", type }, { "filter", obj } });
    }

    public static void SendD0Session (int session) {
        // The user value is always 1, and only the session count changes.
        AnalyticsManager.CreateNewCustomEvent ("d0_session", "ds_vn", new Dictionary<string, object> () { { "user", 1 }, {"session", session} });
    }
}
