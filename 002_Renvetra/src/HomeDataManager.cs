/*
 * Static store of the home screen's server data: genres, bookmarks with their book details,
 * featured banners, fresh books, the full book list, quests and news. Each tracked section has a
 * Loaded/Failed pair with an error text and code. LoadX sets Loaded to false and Failed to false,
 * then calls the API, and the callbacks either fill the data and set Loaded or record the error
 * and set Failed. Callers such as the loader poll these flags instead of passing callbacks. The
 * lookup and update helpers read the stored collections directly, so the sections they use must
 * have loaded first.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class HomeDataManager {
	/// <summary>
	/// Becomes true only after both the bookmark list and the details of those books have arrived,
	/// or when the list is empty.
	/// </summary>
	public static bool IsBookmarkLoaded {
		get => _isBookmarkLoaded;
	}

	public static Dictionary<string, string> GenreList;
    /// <summary>
    /// Filled by GetQuestList; the Daily and Event lists are never null after a successful load.
    /// </summary>
    public static PELROVIO.QuestList QuestList;

	public static NewsList News;
    public static HomeBookmarks Bookmarks;
    public static HomeBooks BookmarkDetail;
    public static HomeBooks FreshBooks;
    public static HomeBooks AllBooks;
    public static HomeFeatures FeaturedBooks;

    /// <summary>
    /// Before the first load, every section reads as loaded and not failed; each LoadX sets its own
    /// Loaded flag back to false.
    /// </summary>
    private static bool _isBookmarkLoaded = true;
    private static bool _isBookmarkFailed = false;
    private static string _errorBookmark;
    private static int _errCodeBookmark = 0;

    private static bool _isFreshLoaded = true;
    private static bool _isFreshFailed = false;
    private static string _errorFresh;
    private static int _errCodeFresh = 0;

    private static bool _isFeaturedLoaded = true;
    private static bool _isFeaturedFailed = false;
    private static string _errorFeatured;
    private static int _errCodeFeatured = 0;

    private static bool _isAllBookLoaded = true;
    private static bool _isAllBookFailed = false;
    private static string _errorAllBook;
    private static int _errCodeAllBook = 0;

    private static bool _isQuestLoaded = true;
    private static bool _isQuestFailed = false;
    private static string _errorQuest;
    private static int _errCodeQuest = 0;

    public static bool IsBookmarkFailed {
        get => _isBookmarkFailed;
    }

    public static string ErrorBookmark {
        get => _errorBookmark;
    }

    public static int ErrCodeBookmark {
        get => _errCodeBookmark;
    }

    public static bool IsFreshLoaded {
        get => _isFreshLoaded;
    }

    public static bool IsFreshFailed {
        get => _isFreshFailed;
    }

    public static string ErrorFresh {
        get => _errorFresh;
    }

    public static int ErrCodeFresh {
        get => _errCodeFresh;
    }

    public static bool IsFeaturedLoaded {
        get => _isFeaturedLoaded;
    }

    public static bool IsFeaturedFailed {
        get => _isFeaturedFailed;
    }

    public static string ErrorFeatured {
        get => _errorFeatured;
    }

    public static int ErrCodeFeatured {
        get => _errCodeFeatured;
    }

    public static bool IsAllBookLoaded {
        get => _isAllBookLoaded;
    }

    public static bool IsAllBookFailed {
        get => _isAllBookFailed;
    }

    public static string ErrorAllBook {
        get => _errorAllBook;
    }

    public static int ErrCodeAllBook {
        get => _errCodeAllBook;
    }

    public static bool IsQuestLoaded {
        get => _isQuestLoaded;
    }

    public static bool IsQuestFailed {
        get => _isQuestFailed;
    }

    public static string ErrorQuest {
        get => _errorQuest;
    }

    public static int ErrCodeQuest {
        get => _errCodeQuest;
    }

    public static void GetGenreList() {
        // Genres have no Loaded/Failed flags, so nothing polls for them.
        APIConnector.Instance.API.GetListGenre(SuccessGenre, FailedGenre);
    }

    static void SuccessGenre(JObject obj) {
        // The response is read as a map of string to string; a null result becomes an empty map.
        GenreList = JsonConvert.DeserializeObject<Dictionary<string, string>>(obj.ToString());
        if (GenreList == null) {
            GenreList = new Dictionary<string, string>();
        }
    }

    static void FailedGenre(int errCode, string msg) {
        // A failed genre request is sent again at once, with no limit or delay.
        GetGenreList();
    }

    /// <summary>
    /// Searches bookmark details, then fresh books, then all books, and returns the first match;
    /// BookmarkDetail, FreshBooks and AllBooks must all be set before calling.
    /// </summary>
    public static Book GetBook(string bookId) {
        Book book = BookmarkDetail.GetBookById(bookId);
        if (book != null) {
            return book;
        }

        book = FreshBooks.GetBookById(bookId);
        if (book != null) {
            return book;
        }

        book = AllBooks.GetBookById(bookId);
        if (book != null) {
            return book;
        }

        return null;
    }

    /// <summary>
    /// Scans AllBooks in order and returns a new list, which is empty when no book matches.
    /// </summary>
    public static List<Book> GetByAuthor(string authorId)
    {
        List<Book> tempList = new List<Book>();
        for (int i = 0; i < AllBooks.List.Count; i++)
        {
            if (AllBooks.List[i].AuthorId.Equals(authorId))
            {
                tempList.Add(AllBooks.List[i]);
            }
        }

        return tempList;
    }

    /// <summary>
    /// Genre is a dictionary, so a book matches when the code is one of its keys.
    /// </summary>
    public static List<Book> GetByGenre(string genreCode)
    {
        List<Book> tempList = new List<Book>();
        for (int i = 0; i < AllBooks.List.Count; i++)
        {
            if (AllBooks.List[i].Genre.ContainsKey(genreCode))
            {
                tempList.Add(AllBooks.List[i]);
            }
        }

        return tempList;
    }

    public static void LoadBookmarks(string playerId) {
		// Both flags are reset before the request, so pollers wait for this attempt and not an
		// earlier result.
		_isBookmarkLoaded = false;
		_isBookmarkFailed = false;
		APIConnector.Instance.API.GetListBookmark(playerId, SuccessBookmarks, FailedBookmarks);
	}

	/// <summary>
	/// A new entry stores the passed object itself, so later changes to that object show up in
	/// Bookmarks. An existing entry gets the fields copied one by one. A null CGList leaves the
	/// stored list unchanged, and a non-null one is copied into a new list.
	/// </summary>
	public static void UpdateBookmarkData(BookmarkData bookmark) {
		BookmarkData book = Bookmarks.GetBookmarkById(bookmark.BookId);
		if (book == null) {
			book = bookmark;
			Bookmarks.List.Add(book);
		} else {
			book.IsBookmarked = bookmark.IsBookmarked;
			book.LastChapter = bookmark.LastChapter;
			book.LatestChapterEnded = bookmark.LatestChapterEnded;
			book.TotalLastSeenCh = bookmark.TotalLastSeenCh;
			if (bookmark.CGList != null) {
				book.CGList = new List<string>(bookmark.CGList);
			}
		}
	}

	/// <summary>
	/// Ids from bookmarks, BOOK-type featured banners (whose Link is taken as the id) and fresh
	/// books are merged. The set drops repeats, so a book that is both bookmarked and fresh appears
	/// once. Only FeaturedBooks is checked for null.
	/// </summary>
	public static HashSet<string> GetAllBookId()
    {
        HashSet<string> result = new HashSet<string>();

        for (int i = 0; i < Bookmarks.List.Count; i++)
        {
            result.Add(Bookmarks.List[i].BookId);
        }
        if (FeaturedBooks != null)
        {
            for (int i = 0; i < FeaturedBooks.List.Count; i++)
            {
                if (FeaturedBooks.List[i].Type == (int)FeaturedViewer.FEATURED_TYPE.BOOK)
                {
                    result.Add(FeaturedBooks.List[i].Link);
                }
            }
        }

        for (int i = 0; i < FreshBooks.List.Count; i++)
        {
            result.Add(FreshBooks.List[i].Id);
        }

        return result;
    }

	/// <summary>
	/// Loading is two steps: the bookmark list, then the book details for its ids. A failed detail
	/// request also goes to FailedBookmarks, so it is reported as a bookmark failure.
	/// </summary>
	static void SuccessBookmarks(JObject jsonObject) {
		if (Bookmarks == null) {
			Bookmarks = new HomeBookmarks();
		}
        Bookmarks = JsonConvert.DeserializeObject<HomeBookmarks>(jsonObject.ToString());
        if (Bookmarks.List == null) {
            Bookmarks.List = new List<BookmarkData>();
        }

        List<string> dataIDs = new List<string>();
        for (int i = 0; i < Bookmarks.List.Count; i++) {
            dataIDs.Add(Bookmarks.List[i].BookId);
        }

        if (dataIDs.Count > 0) {
            APIConnector.Instance.API.GetBookByIdS(dataIDs, SuccessDetail, FailedBookmarks);
        } else {
            // With no bookmarks, the detail request is skipped and an empty detail set is stored
            // so GetBook can still search it.
            BookmarkDetail = new HomeBooks();
            _isBookmarkLoaded = true;
        }
    }

	static void FailedBookmarks(int errorCode, string msg) {
		_errCodeBookmark = errorCode;
		// Example: code 500 with message "timeout" gives "ERROR: 500 : timeout"; Fresh, AllBook
		// and Quest use "ERROR " without the colon.
		_errorBookmark = "ERROR: " + errorCode + " : " + msg;
		_isBookmarkFailed = true;
	}

	static void SuccessDetail(JObject jsonObject) {
		if (BookmarkDetail == null) {
			BookmarkDetail = new HomeBooks();
		}
		BookmarkDetail = JsonConvert.DeserializeObject<HomeBooks>(jsonObject.ToString());
		if (BookmarkDetail.List == null) {
			BookmarkDetail.List = new List<Book>();
		}

		// This is the only place, besides the empty-list case, that marks bookmarks as loaded.
		_isBookmarkLoaded = true;
	}

    public static void SaveBookmark(string bookId, bool isBookmarked, UnityAction<JObject> onSuccess, UnityAction<int, string> onFailed) {
        // Only sends the change to the server; the local list is updated separately by
        // AddToBookmark or RemoveFromBookmark.
        APIConnector.Instance.API.SetBookmark(StaticData.PLAYER_ID, bookId, isBookmarked, onSuccess, onFailed);
    }

    public static void AddToBookmark() {
        // Works on StaticData.SELECTED_BOOK_ID; a new entry has only BookId and IsBookmarked set.
        BookmarkData bookmark = Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);
        if (bookmark == null) {
            bookmark = new BookmarkData();
            bookmark.BookId = StaticData.SELECTED_BOOK_ID;
            bookmark.IsBookmarked = true;
            Bookmarks.List.Add(bookmark);
        } else {
            bookmark.IsBookmarked = true;
        }
    }

    public static void RemoveFromBookmark() {
        BookmarkData bookmark = Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);
        // The entry is kept with IsBookmarked false rather than removed; an unknown id changes
        // nothing.
        if (bookmark != null) {
            bookmark.IsBookmarked = false;
        }
    }

    public static void PlayChapter(string chapterId, UnityAction<JObject> onSuccessed, UnityAction<int, string> onFailed) {
        APIConnector.Instance.API.PlayChapter(StaticData.PLAYER_ID, StaticData.SELECTED_BOOK_ID, chapterId, onSuccessed, onFailed);
    }

    /// <summary>
    /// Queued bookmarks are sent before the reset, so none of them puts the old place back after it.
    /// </summary>
    public static void RestartChapter(UnityAction<JObject> onSuccessed, UnityAction<int, string> onFailed) {
        BatchManager.ProcessBatch(() => APIConnector.Instance.API.ResetChapter(StaticData.PLAYER_ID, StaticData.SELECTED_BOOK_ID, onSuccessed, onFailed), onFailed);
    }

    public static void RestartBook(UnityAction<JObject> onSuccessed, UnityAction<int, string> onFailed) {
        // As with RestartChapter, the batch is processed first; if it fails, onFailed is called
        // and no reset is sent.
        BatchManager.ProcessBatch(() => APIConnector.Instance.API.ResetBook(StaticData.PLAYER_ID, StaticData.SELECTED_BOOK_ID, onSuccessed, onFailed), onFailed);
    }

    public static void LoadFeatured() {
        _isFeaturedLoaded = false;
        _isFeaturedFailed = false;
        APIConnector.Instance.API.GetFeaturedBanner(SuccessFeatured, FailedFeatured);
    }

    static void SuccessFeatured(JObject jsonObject) {
        if (FeaturedBooks == null) {
            FeaturedBooks = new HomeFeatures();
        }
        FeaturedBooks = JsonConvert.DeserializeObject<HomeFeatures>(jsonObject.ToString());
        // A response without a list still leaves FeaturedBooks with an empty list, so GetAllBookId
        // can loop over it.
        if (FeaturedBooks.List == null) {
            FeaturedBooks.List = new List<Featured>();
        }

		_isFeaturedLoaded = true;
    }

    static void FailedFeatured(int errCode, string msg) {
		_errCodeFeatured = errCode;
		_errorFeatured = "ERROR: " + errCode + " : " + msg;
        _isFeaturedFailed = true;
    }

    public static void LoadFresh() {
		_isFreshLoaded = false;
		_isFreshFailed = false;
		APIConnector.Instance.API.GetFreshBook(SuccessFresh, FailedFresh);
    }

    static void SuccessFresh(JObject jsonObject) {
        if (FreshBooks == null) {
            FreshBooks = new HomeBooks();
        }
        FreshBooks = JsonConvert.DeserializeObject<HomeBooks>(jsonObject.ToString());
        // Replacing a null list keeps the loops in GetAllBookId and GetBook from reading a null
        // list.
        if (FreshBooks.List == null) {
            FreshBooks.List = new List<Book>();
        }

		_isFreshLoaded = true;
	}

    static void FailedFresh(int errorCode, string msg) {
		_errCodeFresh = errorCode;
		_errorFresh = "ERROR " + errorCode + " : " + msg;
        _isFreshFailed = true;
    }

    public static void LoadAllBook() {
		_isAllBookLoaded = false;
		_isAllBookFailed = false;
		APIConnector.Instance.API.GetAllBook(SuccessAllBook, FailedAllBook);
    }

    static void SuccessAllBook(JObject obj) {
        if (AllBooks == null) {
            AllBooks = new HomeBooks();
        }

        AllBooks = JsonConvert.DeserializeObject<HomeBooks>(obj.ToString());
        // GetByAuthor and GetByGenre loop over this list, so a missing one is replaced with an
        // empty list.
        if (AllBooks.List == null) {
            AllBooks.List = new List<Book>();
        }

		_isAllBookLoaded = true;
	}

    static void FailedAllBook(int errCode, string msg) {
        _isAllBookFailed = true;
		_errCodeAllBook = errCode;
		_errorAllBook = "ERROR " + errCode + " : " + msg;
    }

    public static void GetQuestList() {
        // Same flag pattern as the other sections, but HomeDataLoader does not poll the quest
        // flags.
        _isQuestLoaded = false;
        _isQuestFailed = false;
        APIConnector.Instance.API.GetListQuest(StaticData.PLAYER_ID, SuccessQuest, FailedQuest);
    }

    static void SuccessQuest(JObject obj) {
        // Null parts are replaced so that GetQuest and UpdateQuestClaim can loop without checks
        // once quests have loaded.
        QuestList = JsonConvert.DeserializeObject<PELROVIO.QuestList>(obj.ToString());
        if (QuestList == null) {
            QuestList = new PELROVIO.QuestList();
        }
        if (QuestList.Daily == null) {
            QuestList.Daily = new List<PELROVIO.QuestData>();
        }
        if (QuestList.Event == null) {
            QuestList.Event = new List<PELROVIO.QuestData>();
        }

        _isQuestLoaded = true;
    }

    static void FailedQuest(int errCode, string msg) {
        _errorQuest = "ERROR " + errCode + " : " + msg;
        _errCodeQuest = errCode;
        _isQuestFailed = true;
    }

    public static PELROVIO.QuestData GetQuest(string questId) {
        // Daily quests are searched before event quests, so an id found in both returns the daily
        // one; null means no match.
        for (int i = 0; i < QuestList.Daily.Count; i++) {
            if (QuestList.Daily[i].Id == questId) {
                return QuestList.Daily[i];
            }
        }

        for (int i = 0; i < QuestList.Event.Count; i++) {
            if (QuestList.Event[i].Id == questId) {
                return QuestList.Event[i];
            }
        }

        return null;
    }

    public static void UpdateQuestClaim(string id) {
        // Marks only the first matching quest and stops; an unknown id changes nothing.
        for (int i = 0; i < QuestList.Daily.Count; i++) {
            if (QuestList.Daily[i].Id == id) {
                QuestList.Daily[i].IsClaim = true;
                return;
            }
        }

        for (int i = 0; i < QuestList.Event.Count; i++) {
            if (QuestList.Event[i].Id == id) {
                QuestList.Event[i].IsClaim = true;
                return;
            }
        }
    }

    public static void GetNews() {
        // News has no flags, and a failure leaves News as it was, which is null if it was never
        // loaded.
        APIConnector.Instance.API.GetNews(StaticData.PLAYER_ID, SuccessNews, FailedNews);
    }

    static void SuccessNews(JObject news) {
        Debug.Log("NEWS: " + news);
        News = JsonConvert.DeserializeObject<NewsList>(news.ToString());
    }

    static void FailedNews(int errCode, string msg) {
        return;
    }
}
