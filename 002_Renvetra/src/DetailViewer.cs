/*
 * Fills the book detail panel for a chosen book and reports button presses through the UnityAction
 * fields, which other code assigns. SetUpDetail reads the book, creates or refreshes its bookmark
 * record and queues it with BatchManager, grows the pooled chapter rows, and places the progress
 * bar and grid on the last played chapter. OnScrollChanged then locks the play button whenever the
 * bar leaves that chapter's step, and OnDetailClosed resets the bar. SetUpDetail sets
 * _currChapterIndex and _totalShownChapters, and OnScrollChanged reads them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Collections;

public class DetailViewer : MonoBehaviour {

    public ObjectPool DetailPool;
    public UILabel Title;
    public UIGrid ChapterGrid;
    public UIToggle Bookmark;
    public UIScrollBar ProgressBar;
    public UISlider ProgressSlider;
    public UIButton PlayButton;
    public UILabel ButtonLabel;
    public UILabel AuthorName, CoAuthorName, ReleaseStatus, ChapterLabel;
    public UITexture BookBanner;
    public BoxCollider RestartCollider;
    public UICenterOnChild CenterOnChild;

    //Detail NEW
    public UILabel AuthorDetail;
    public GameObject CoAuthor;

    //Detail Result
    public UILabel BookmarkNotifLabel;
    public UIPlayTween BookmarkTween;
    public GameObject BookmarkSuccess;
    
    public MenuBackListener BackListener;

    private static DetailViewer _instance;

    private int _currChapterIndex, _totalShownChapters;
    private bool _isCompleted;

    public UnityAction OnClickedPlay = delegate { };
    public UnityAction OnClickedRestartChapter = delegate { };
    public UnityAction OnClickedRestartBook = delegate { };
    public UnityAction OnClickedClearBook = delegate { };
    public UnityAction<bool> OnClickedBookmark = delegate { };

    public static DetailViewer Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Pooled chapter rows. The list only grows, and SetChapters hides the rows a shorter book
    /// doesn't use.
    /// </summary>
    private List<DetailItem> _chaptersItem = new List<DetailItem>();

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
    void Start () {
	
	}

    [ContextMenu("Spawn chapters")]
    public void Test() {
        SpawnItem(2);
    }

    public void SetUpDetail(string bookId) {
        // The id is stored before the lookup, so it is set even when the book is missing.
        StaticData.SELECTED_BOOK_ID = bookId;

        // The bar is zeroed first, so it stays empty with no steps if the book is not found.
        ProgressBar.numberOfSteps = 0;
        ProgressBar.value = 0;

        Book book = HomeDataManager.GetBook(bookId);
        if (book == null) { return; }

        // Kept for OnScrollChanged, which rebuilds the chapter label without the book.
        _isCompleted = book.IsCompleted;
        if (book.IsCompleted)
        {
            ReleaseStatus.text = "Completed";
        }
        else {
            ReleaseStatus.text = book.ReleaseDay;
        }

        BookmarkData bookmark = HomeDataManager.Bookmarks.GetBookmarkById(bookId);
        // A first visit creates a bookmark that counts every current chapter as seen, which turns
        // off FreshViewer's new badge for this book. With no played chapter, restart stays
        // disabled.
        if (bookmark == null) {
            bookmark = new BookmarkData();
            bookmark.PlayerId = StaticData.PLAYER_ID;
            bookmark.BookId = bookId;
            bookmark.IsBookmarked = false;
            bookmark.StateData = new VisnovStateData();
            bookmark.TotalLastSeenCh = book.ChapterList.Count;
            HomeDataManager.UpdateBookmarkData(bookmark);
            BatchManager.AddBatch(bookmark);
            RestartCollider.enabled = false;
        }
        else {
            // Restart is only possible once a last chapter has been recorded.
            if (!string.IsNullOrEmpty(bookmark.LastChapter))
            {
                RestartCollider.enabled = true;
            }
            else {
                RestartCollider.enabled = false;
            }
            // The record is rewritten and queued only when the chapter count has changed since it
            // was last seen, for example after a new chapter appears.
            if (bookmark.TotalLastSeenCh != book.ChapterList.Count)
            {
                bookmark.PlayerId = StaticData.PLAYER_ID;
                bookmark.TotalLastSeenCh = book.ChapterList.Count;
                HomeDataManager.UpdateBookmarkData(bookmark);
                BatchManager.AddBatch(bookmark);
            }
        }

        int totalChapter = book.ChapterList.Count;
        _totalShownChapters = totalChapter;
        totalChapter += 1; //Add one for final chapter

        // Only the shortfall is spawned: with 4 rows and a 5-chapter book, which needs 6 rows, 2
        // are added.
        if (_chaptersItem.Count < totalChapter)
        {
            SpawnItem(totalChapter - _chaptersItem.Count);
        }

        Title.text = book.Title;
        AuthorName.text = book.AuthorName;
        if (!string.IsNullOrEmpty(book.DetailAuthor))
        {
            CoAuthor.gameObject.SetActive(true);
            // Co-author names longer than 12 characters are cut to 12 characters plus an ellipsis.
            // The full name still goes to AuthorDetail.
            if (book.DetailAuthor.Length > 12)
            {
                CoAuthorName.text = book.DetailAuthor.Substring(0, 12) + "...";
            }
            else {
                CoAuthorName.text = book.DetailAuthor;
            }
                
            AuthorDetail.text = book.DetailAuthor;
        }
        else {
            CoAuthor.gameObject.SetActive(false);
            CoAuthorName.text = "-";
        }
        
        _currChapterIndex = book.GetChapterIndex(bookmark.LastChapter);

        // A last chapter that isn't in the list clamps to the first chapter.
        if (_currChapterIndex < 0) { _currChapterIndex = 0; }
        // While the book is ongoing, the total counts the extra upcoming entry: 5 chapters show a
        // total of 6 if not completed and 5 if completed.
        ChapterLabel.text = string.Format("Chapter {0} dari {1}", (_currChapterIndex+1).ToString(), !book.IsCompleted ? (book.ChapterList.Count+1).ToString() : book.ChapterList.Count.ToString());

        ProgressBar.numberOfSteps = totalChapter;
        // With 5 chapters, totalChapter is 6 and index 2 gets 2/5 = 0.4, the step OnScrollChanged
        // matches for the current chapter.
        ProgressBar.Set((float)_currChapterIndex / (totalChapter - 1), true);
        // The slider gets one step per row. At index 2 of 5 chapters it is set to 3/5 = 0.6.
        ProgressSlider.numberOfSteps = book.ChapterList.Count + 1;
        ProgressSlider.Set((float)(_currChapterIndex+1) / book.ChapterList.Count, true);
        Bookmark.Set(bookmark.IsBookmarked, true);

        SetChapters(totalChapter, book, _currChapterIndex);
    }

    private void SetChapters(int totalChapter, Book book, int currentChapter) {
        BookBanner.mainTexture = HomeAssetsManager.LoadBanner(book.Id);
        // Row i shows chapter i's summary, and the one row past the chapter list shows "TBA". Rows
        // beyond totalChapter are hidden.
        for (int i=0; i<_chaptersItem.Count; i++) {
            if (i < totalChapter)
            {
                _chaptersItem[i].gameObject.SetActive(true);
                _chaptersItem[i].SetSummary(i < book.ChapterList.Count ? book.ChapterList[i].Summary : "TBA");
            }
            else {
                _chaptersItem[i].gameObject.SetActive(false);
            }
        }

        // Layout runs first, so CenterOn uses the row positions that were just set.
        ChapterGrid.Reposition();
        CenterOnChild.CenterOn(_chaptersItem[currentChapter].gameObject.transform);
    }

    public void SpawnItem(int total) {
        for (int i = 0; i < total; i++)
        {
            GameObject go = DetailPool.GetPooledObject();
            DetailItem comp = go.GetComponent<DetailItem>();
            // Each pooled row is activated and appended in spawn order, which is the order
            // SetChapters maps to chapter indexes.
            comp.gameObject.SetActive(true);
            _chaptersItem.Add(comp);
        }

        ChapterGrid.Reposition();
    }
    #region Detail View Panel
    public void RestartChapter() {
        OnClickedRestartChapter();
    }
    public void ClickRestartBook() {
        OnClickedRestartBook();
    }
    public void PlayBook() {
        OnClickedPlay();
    }
    public void ClickBookmark() {
        
        // Forwards the toggle's current state: true when bookmarking and false when removing.
        if (Bookmark.value) {
            OnClickedBookmark(true);
        }
        else {
            OnClickedBookmark(false);
        }
    }
    public void ClickClearBook() {
        OnClickedClearBook();
    }
    #endregion

    public void OnScrollChanged() {
        // Play is enabled only while the bar sits on the current chapter's step. With 5 chapters
        // and index 2 that step is 2/5 = 0.4, and any other step shows LOCKED.
        if (!Mathf.Approximately(ProgressBar.value, (float)_currChapterIndex / _totalShownChapters))
        {
            PlayButton.isEnabled = false;
            ButtonLabel.text = "LOCKED";
        }
        else {
            PlayButton.isEnabled = true;
            ButtonLabel.text = "PLAY";
        }

        // The label follows the step the bar is on, and the first matching index wins. If no step
        // matches, the label keeps its previous text.
        for (int i = 0; i < _chaptersItem.Count; i++) {
            if (Mathf.Approximately(ProgressBar.value, (float)i / _totalShownChapters))
            {
                ChapterLabel.text = string.Format("Chapter {0} dari {1}", i + 1, !_isCompleted ? _totalShownChapters + 1 : _totalShownChapters);
                break;
            }
        }
    }

    #region Other functions
    public void ShowBookmarkNotif(string text) {
        // While the notice is showing, further calls are ignored, so rapid taps don't restart it.
        if (!BookmarkSuccess.activeSelf)
        {
            BookmarkSuccess.SetActive(true);
            BookmarkTween.Play(true);
            BookmarkNotifLabel.text = text;
            StartCoroutine(HideBookmarkNotif());
        }
    }

    IEnumerator HideBookmarkNotif() {
        // After half a second the tween plays in reverse.
        yield return new WaitForSeconds(.5f);
        BookmarkTween.Play(false);
    }

    public void OnDetailClosed() {
        // Mirrors the reset at the start of SetUpDetail, so the next book starts from an empty
        // bar.
        ProgressBar.numberOfSteps = 0;
        ProgressBar.value = 0;
    }
    
    public void ClickCoAuthor() {
        MyAnalytics.SendIntData("Tap CoAuthor", "TapDetail");
    }
    #endregion
}
