/*
 * Runs the book detail screen's actions: play, restart book or chapter, bookmark and clear assets,
 * each a HomeDataManager request with success and failure callbacks, all keyed on
 * StaticData.SELECTED_BOOK_ID. Most requests set _isLoading, disable back navigation and show the
 * loading panel. Failure callbacks undo this, while play and restart successes go through
 * PlayBook, which loads the cover and then the loading scene. ErrorViewer's retry handler is
 * pointed at the action that last ran, so retry repeats it. Energy use and analytics are recorded
 * after successful plays and restarts.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DetailUIListener : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance; later copies remove themselves in Awake.
    /// </summary>
    private static DetailUIListener _instance;
    public static DetailUIListener Instance { get { return _instance; } }

    public QueueItem QueueItem;
    public DetailViewer Viewer;
    public BookmarkViewer BookmarkViewer;
    public FreshViewer FreshViewer;
    public GameObject LoadingPanel;

    public BoxCollider BackButton;

    /// <summary>
    /// Kept so RetryBookmark resends the same bookmark state the user chose.
    /// </summary>
    private bool _isBookmarked;
    /// <summary>
    /// Guards PlayChapter, RestartBook, RestartChapter and BookmarkBook against starting a second
    /// request while one is in flight.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Chapter sent in the last play request; SuccessPlay reads it for the session key and
    /// analytics.
    /// </summary>
    private string _selectedChapterId;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Checked so a destroyed duplicate does not clear the live instance.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Start()
    {
        // Wires the viewer's buttons to the actions below, so Viewer must be assigned before
        // Start.
        Viewer.OnClickedPlay += PlayChapter;
        Viewer.OnClickedRestartBook += RestartBook;
        Viewer.OnClickedRestartChapter += RestartChapter;
        Viewer.OnClickedBookmark += BookmarkBook;
        Viewer.OnClickedClearBook += ClearBookData;
    }

    public void JumpToTutorial()
    {
        // The flag is cleared before PlayChapter, so the jump happens once each time GO_TUTORIAL
        // is set.
        if (StaticData.GO_TUTORIAL)
        {
            StaticData.SELECTED_BOOK_ID = "book5c49a3fb23d70566979531";
            StaticData.GO_TUTORIAL = false;
            PlayChapter();
        }
    }

    void PlayBook()
    {
        StartCoroutine(WaitCover());
    }

    IEnumerator WaitCover()
    {
        this.LoadCover();
        // Polls each frame until AssetsManager reports a cover, then switches to the loading
        // scene.
        yield return new WaitUntil(() => AssetsManager.BookCover != null);
        SceneLoader.Instance.GoToLoading();
    }

    void PlayChapter()
    {
        if (!_isLoading)
        {
            LoadingPanel.SetActive(true);
            this.BackButton.enabled = false;
            this._isLoading = true;
            HomeUIViewer.Instance.IsBackEnabled = false;
            _selectedChapterId = string.Empty;
            BookmarkData res = HomeDataManager.Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);
            // With no bookmark or no recorded last chapter, the book's first chapter is played.
            // This needs the book to be found and to have at least one chapter.
            if (res == null || string.IsNullOrEmpty(res.LastChapter))
            {
                Book book = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);
                _selectedChapterId = book.ChapterList[0].Id;            
            }
            else
            {
                _selectedChapterId = res.LastChapter;
            }
            HomeDataManager.PlayChapter(_selectedChapterId, SuccessPlay, FailedPlay);
        }
    }

    /// <summary>
    /// Refreshes energy from the response, sends analytics and hands off to PlayBook. It does not
    /// clear _isLoading or the other UI flags.
    /// </summary>
    void SuccessPlay(JObject obj)
    {
        PlayerDataManager.UpdateEnergy(obj);
        // Usage analytics and AddUseEnergy run only when the viewer's energy differs from the
        // response "count".
        if (EnergyViewer.Instance.Energy != (int)obj["count"])
        {
            DateTime firstLogin = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
            TimeSpan interval = DateTime.UtcNow - firstLogin;
            // The cast applies to TotalHours before the division, so whole hours are divided by 24
            // as integers: 50.7 hours gives 50, then day 2.
            int d = (int)interval.TotalHours / 24;

            Book book = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);
            if (book != null)
            {
                // Resets the stored float under this chapter's "sess_" key to 0 before the chapter
                // is played.
                LocalStorageRepository.SetFloat("sess_" + _selectedChapterId, 0);
                // GetChapterIndex is zero-based; adding 1 sends a one-based chapter number, so
                // index 0 is reported as chapter 1.
                TopazAnalytics.SendPlayChapter(book.Id, book.AuthorId, _selectedChapterId, book.GetChapterIndex(_selectedChapterId) + 1);
            }
            MyAnalytics.SendIntData("Use Energy", "Day" + d);
            TopazAnalytics.SendIntData("use_energy", "Day" + d, 1);

            // The free or paid energy event names the book, so it needs the book found above.
            if (book != null && PlayerDataManager.Data.FreeEnergy > 0)
            {
                // The alias is used when set, otherwise the book id.
                MyAnalytics.SendIntData("Use FreeEnergy", book.Alias == null ? book.Id : book.Alias);
                TopazAnalytics.SendStringData("use_free_energy", "book_id", book.Alias == null ? book.Id : book.Alias);
            }
            else if (book != null)
            {
                MyAnalytics.SendIntData("Use PaidEnergy", book.Alias == null ? book.Id : book.Alias);
                TopazAnalytics.SendStringData("use_paid_energy", "book_id", book.Alias == null ? book.Id : book.Alias);
            }
            PlayerDataManager.AddUseEnergy();
        }
        // A positive cooldown in the response re-applies the energy data and restarts the viewer's
        // refill timer.
        if ((float)obj["cooldown"] > 0)
        {
            PlayerDataManager.UpdateEnergy(obj);
            EnergyViewer.Instance.CalculateTimer();
        }

        PlayBook();
    }

    /// <summary>
    /// Restores the UI flags first, so the screen is usable whatever error is shown.
    /// </summary>
    void FailedPlay(int errorCode, string msg)
    {
        LoadingPanel.SetActive(false);
        this.BackButton.enabled = true;
        this._isLoading = false;
        HomeUIViewer.Instance.IsBackEnabled = true;
        // Code 7005 goes to the no-energy screen, whose buy button opens the shop page. Every
        // other code goes to the error screen with retry set to PlayChapter. If the matching
        // viewer instance is missing, nothing is shown.
        if ((errorCode != 7005) && ErrorViewer.Instance)
        {
            ErrorViewer.Instance.OnRetryClicked = PlayChapter;
            ErrorViewer.Instance.SetError(msg, errorCode);
            ErrorViewer.Instance.ActivateMenu();
        }
        else if ((errorCode == 7005) && NoEnergyUIViewer.Instance)
        {
            DateTime firstLogin = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
            TimeSpan interval = DateTime.UtcNow - firstLogin;
            int d = (int)interval.TotalHours / 24;

            MyAnalytics.SendIntData("No Energy", "Day" + d);
            NoEnergyUIViewer.Instance.OnClickBuy = ShopUIListener.Instance.PageListener.OpenSetting;
            NoEnergyUIViewer.Instance.DisplayError();
        }
    }

    void RestartBook()
    {
        if (!_isLoading)
        {
            this.BackButton.enabled = false;
            this._isLoading = true;
            HomeUIViewer.Instance.IsBackEnabled = false;

            // Retry is set before the request because OnFailedRestart does not set it.
            ErrorViewer.Instance.OnRetryClicked = RestartBook;
            HomeDataManager.RestartBook(OnSuccessRestart, OnFailedRestart);
        }
    }

    /// <summary>
    /// Hides a visible error menu first, because FailLoadCover sets this method as the retry
    /// handler.
    /// </summary>
    void LoadCover()
    {

        if (ErrorViewer.Instance.Container.activeSelf)
        {
            ErrorViewer.Instance.DeactivateMenu();
        }

        string coverPath = AssetsManager.CreatePath(new string[] { Application.persistentDataPath, "GameAssets", StaticData.SELECTED_BOOK_ID, "Cover/cover" });
        coverPath = AssetsManager.SearchJPGFile(coverPath);
        
        // Only starts loading; WaitCover polls AssetsManager.BookCover for the result.
        AssetsManager.LoadBookCover(StaticData.SELECTED_BOOK_ID);
    }

    void FailLoadCover(int err, string msg)
    {
        ErrorViewer.Instance.OnRetryClicked = LoadCover;
        ErrorViewer.Instance.SetError(msg, err);
        ErrorViewer.Instance.ActivateMenu();
    }

    void RestartChapter()
    {
        if (!_isLoading)
        {
            LoadingPanel.SetActive(true);
            this.BackButton.enabled = false;
            this._isLoading = true;
            HomeUIViewer.Instance.IsBackEnabled = false;
            // As in RestartBook, retry is set up front for OnFailedRestart.
            ErrorViewer.Instance.OnRetryClicked = RestartChapter;
            HomeDataManager.RestartChapter(OnSuccessRestartChapter, OnFailedRestart);
        }
    }

    /// <summary>
    /// On a whole-book restart, clears the UI flags, sets IS_CLEAR_LOG and empties the retry
    /// handler. It then records energy use and sends analytics before calling PlayBook.
    /// </summary>
    void OnSuccessRestart(JObject obj)
    {
        LoadingPanel.SetActive(false);
        this._isLoading = false;
        this.BackButton.enabled = true;
        HomeUIViewer.Instance.IsBackEnabled = true;
        StaticData.IS_CLEAR_LOG = true;
        ErrorViewer.Instance.OnRetryClicked = () => { };
        ErrorViewer.Instance.DeactivateMenu();

        DateTime firstLogin = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
        TimeSpan interval = DateTime.UtcNow - firstLogin;
        int d = (int)interval.TotalHours / 24;
        PlayerDataManager.AddUseEnergy();
        MyAnalytics.SendIntData("Use Energy", "Day" + d);
        TopazAnalytics.SendIntData("use_energy", "Day" + d, 1);

        Book currBook = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);
        // Free or paid is judged from FreeEnergy before UpdateEnergy applies the response further
        // down.
        if (PlayerDataManager.Data.FreeEnergy > 0)
        {
            MyAnalytics.SendIntData("Use FreeEnergy", currBook.Alias == null ? currBook.Id : currBook.Alias);
            TopazAnalytics.SendStringData("use_free_energy", "book_id", currBook.Alias == null ? currBook.Id : currBook.Alias);
        }
        else
        {
            MyAnalytics.SendIntData("Use PaidEnergy", currBook.Alias == null ? currBook.Id : currBook.Alias);
            TopazAnalytics.SendStringData("use_paid_energy", "book_id", currBook.Alias == null ? currBook.Id : currBook.Alias);
        }
        PlayerDataManager.UpdateEnergy (obj);
        // A book restart always reports and resets the first chapter, sent as chapter 1, so the
        // book needs at least one chapter.
        TopazAnalytics.SendRestartBook(currBook.Id, currBook.AuthorId, currBook.ChapterList[0].Id, 1);
        LocalStorageRepository.SetFloat("sess_" + currBook.ChapterList[0].Id, 0);

        MyAnalytics.SendIntData("Restart Book", currBook.Alias == null ? currBook.Id : currBook.Alias);
        MyAnalytics.SendReplayBook(currBook.Id);
        PlayBook();
    }

    /// <summary>
    /// Mirrors OnSuccessRestart, but the chapter restarted is the bookmark's last chapter, or the
    /// first chapter when there is no bookmark.
    /// </summary>
    void OnSuccessRestartChapter(JObject obj)
    {
        LoadingPanel.SetActive(false);
        this._isLoading = false;
        this.BackButton.enabled = true;
        HomeUIViewer.Instance.IsBackEnabled = true;
        StaticData.IS_CLEAR_LOG = true;
        ErrorViewer.Instance.OnRetryClicked = () => { };
        ErrorViewer.Instance.DeactivateMenu();

        DateTime firstLogin = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
        TimeSpan interval = DateTime.UtcNow - firstLogin;
        int d = (int)interval.TotalHours / 24;
        PlayerDataManager.AddUseEnergy();
        MyAnalytics.SendIntData("Use Energy", "Day" + d);
        TopazAnalytics.SendIntData("use_energy", "Day" + d, 1);

        BookmarkData bookData = HomeDataManager.Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);
        Book book = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);


        if (PlayerDataManager.Data.FreeEnergy > 0)
        {
            MyAnalytics.SendIntData("Use FreeEnergy", book.Alias == null ? book.Id : book.Alias);
            TopazAnalytics.SendStringData("use_free_energy", "book_id", book.Alias == null ? book.Id : book.Alias);
        }
        else
        {
            MyAnalytics.SendIntData("Use PaidEnergy", book.Alias == null ? book.Id : book.Alias);
            TopazAnalytics.SendStringData("use_paid_energy", "book_id", book.Alias == null ? book.Id : book.Alias);
        }
        PlayerDataManager.UpdateEnergy(obj);
        if (bookData != null)
        {
            LocalStorageRepository.SetFloat("sess_" + bookData.LastChapter, 0);
            // The chapter number is one-based: GetChapterIndex 2 is sent as "3".
            MyAnalytics.SendRestartChapter(StaticData.SELECTED_BOOK_ID, (book.GetChapterIndex(bookData.LastChapter) + 1).ToString(), bookData.LastChapter);
            TopazAnalytics.SendReplayChapter(book.Id, book.AuthorId, bookData.LastChapter, book.GetChapterIndex(bookData.LastChapter) + 1);
        }
        else {
            LocalStorageRepository.SetFloat("sess_" + book.ChapterList[0].Id, 0);
            MyAnalytics.SendRestartChapter(StaticData.SELECTED_BOOK_ID, "1", book.ChapterList[0].Id);
            TopazAnalytics.SendReplayChapter(book.Id, book.AuthorId, book.ChapterList[0].Id, 1);
        }
        PlayBook();
    }

    /// <summary>
    /// Shared failure handler for both restarts. It leaves in place the retry handler that
    /// RestartBook or RestartChapter set.
    /// </summary>
    void OnFailedRestart(int errorCode, string msg)
    {
        LoadingPanel.SetActive(false);
        this._isLoading = false;
        this.BackButton.enabled = true;
        HomeUIViewer.Instance.IsBackEnabled = true;
        if ((errorCode != 7005) && ErrorViewer.Instance)
        {
            ErrorViewer.Instance.SetError(msg, errorCode);
            ErrorViewer.Instance.ActivateMenu();
        }
        else if ((errorCode == 7005) && NoEnergyUIViewer.Instance)
        {
            DateTime firstLogin = Convert.ToDateTime(PlayerDataManager.EnergyHistory.FirstLogin);
            TimeSpan interval = DateTime.UtcNow - firstLogin;
            int d = (int)interval.TotalHours / 24;

            MyAnalytics.SendIntData("No Energy", "Day" + d);
            NoEnergyUIViewer.Instance.OnClickBuy = ShopUIListener.Instance.PageListener.OpenSetting;
            NoEnergyUIViewer.Instance.DisplayError();
        }
    }

    /// <summary>
    /// isBookmarked is the state requested; the local bookmark list changes only after the server
    /// confirms in SuccessBookmark.
    /// </summary>
    void BookmarkBook (bool isBookmarked)
    {
        if (!_isLoading)
        {
            LoadingPanel.SetActive(true);
            this._isLoading = true;
            this.BackButton.enabled = false;
            HomeUIViewer.Instance.IsBackEnabled = false;
            this._isBookmarked = isBookmarked;
            HomeDataManager.SaveBookmark(StaticData.SELECTED_BOOK_ID, isBookmarked, SuccessBookmark, FailBookmark);
        }
    }

    /// <summary>
    /// Reached from the error menu's retry; resends the saved request without checking _isLoading.
    /// </summary>
    void RetryBookmark()
    {
        LoadingPanel.SetActive(true);
        this._isLoading = true;
        this.BackButton.enabled = false;
        HomeUIViewer.Instance.IsBackEnabled = false;
        HomeDataManager.SaveBookmark(StaticData.SELECTED_BOOK_ID, this._isBookmarked, SuccessBookmark, FailBookmark);
    }

    void SuccessBookmark(JObject obj)
    {
        LoadingPanel.SetActive(false);
        this._isLoading = false;
        this.BackButton.enabled = true;
        HomeUIViewer.Instance.IsBackEnabled = true;
        ErrorViewer.Instance.DeactivateMenu();
        ErrorViewer.Instance.OnRetryClicked = () => { };
        // Closing the detail view repopulates the bookmark list, so it reflects this change.
        DetailViewer.Instance.BackListener.OnClosed = this.BookmarkViewer.PopulateBookmarks;
        // Updates the local bookmark list to match the state just saved and shows a notice.
        if (this._isBookmarked) {
            HomeDataManager.AddToBookmark();
            Viewer.ShowBookmarkNotif("Ditambahkan ke Bookmark");
        } else {
            HomeDataManager.RemoveFromBookmark();
            Viewer.ShowBookmarkNotif("Dihapus dari Bookmark");
        }
    }

    void FailBookmark(int errorCode, string msg)
    {
        LoadingPanel.SetActive(false);
        this._isLoading = false;
        this.BackButton.enabled = true;
        HomeUIViewer.Instance.IsBackEnabled = true;
        ErrorViewer.Instance.SetError(msg, errorCode);
        ErrorViewer.Instance.ActivateMenu();
        // Retry resends the stored _isBookmarked value, not a fresh toggle.
        ErrorViewer.Instance.OnRetryClicked = RetryBookmark;
    }

    void ClearBookData()
    {
        // Deletes the selected book's downloaded assets, passing null for the callback.
        HomeAssetsManager.ClearBookAssets(StaticData.SELECTED_BOOK_ID, null);
    }
}
