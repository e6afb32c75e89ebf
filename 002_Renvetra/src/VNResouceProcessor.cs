/*
 * Loads the selected book and its bookmarked chapter, then switches to the engine scene. Any
 * queued batch is sent first, and chapter loading starts only after the batch succeeds or when
 * none is queued. LoadBook runs the steps in order, waiting on DataLoader flags between book,
 * chapter and asset loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class VNResouceProcessor : MonoBehaviour
{
    public string BookId;
    public DataLoader DataLoader;
    /// <summary>
    /// Defaults to an empty handler so a failure can be raised with no listener; the third argument
    /// resends the batch.
    /// </summary>
    public UnityAction<int, string, UnityAction> OnBatchFailed = (code, msg, onRetry) => { };

    void Start()
    {
        if (MemoryManager.Instance != null)
            MemoryManager.Instance.UnloadUnusedAssets();

        if (BatchManager.Batch != null && BatchManager.Batch.BatchList.Count > 0)
        {
            SendBatch();
        }
        else
        {
            ProcessChapter();
        }
    }

    private void SendBatch()
    {
        ErrorViewer.Instance.DeactivateMenu();
        BatchManager.ProcessBatch(SuccessSendBatch, FailSendBatch);
    }

    private void SuccessSendBatch()
    {
        ProcessChapter();
    }

    private void FailSendBatch(int errorCode, string msg)
    {
        OnBatchFailed(errorCode, msg, () => SendBatch());
    }

    private void ProcessChapter()
    {
        // With no selected book, the serialized BookId is used as it is.
        if (!string.IsNullOrEmpty(StaticData.SELECTED_BOOK_ID))
        {
            BookId = StaticData.SELECTED_BOOK_ID;
            var bookAnalytics = HomeDataManager.GetBook(BookId);
            MyAnalytics.SendFirstTime("LoadBook", bookAnalytics.Alias == null ? bookAnalytics.Id : bookAnalytics.Alias);
        }
        Load();
    }

    private void Load()
    {
        StartCoroutine(LoadBook());
    }

    IEnumerator LoadBook()
    {
        yield return new WaitUntil(() => CoverViewer.Instance.HasSetCover);
        AssetsManager.Init(); // Init Assets Data
        DataLoader.LoadBook(BookId);

        // Tunggu hingga book data terload
        yield return new WaitUntil(() => DataLoader.IsBookLoaded);
        // A book with no bookmarked chapter starts at its first chapter.
        if (string.IsNullOrEmpty(VisnovSaveManager.BookmarkData.LastChapter))
        {
            VisnovSaveManager.SetChapter(AssetsManager.Book.ChapterList[0].Id);
        }
        // Clear state kalau pindah chapter
        else if (VisnovSaveManager.BookmarkData.LastChapter != VisnovSaveManager.StateData.ChapterId)
        {
            VisnovSaveManager.StateData.ClearAll();
            VisnovSaveManager.LogData.ClearLog();
        }

        MyAnalytics.SendFirstTime("LoadChapter", VisnovSaveManager.BookmarkData.LastChapter);
        DataLoader.LoadChapterData(VisnovSaveManager.BookmarkData.LastChapter);

        // Tunggu hingga chapter data terload
        yield return new WaitUntil(() => DataLoader.IsChapterLoaded);

        // IS_CLEAR_LOG is one-shot: it is reset before the log is cleared, so it applies to a
        // single load.
        if (StaticData.IS_CLEAR_LOG)
        {
            StaticData.IS_CLEAR_LOG = false;
            VisnovSaveManager.LogData.ClearLog();
        }

        // Up-to-date assets go straight to processing, otherwise they are checked first; either
        // way the next wait holds until IsAssetLoaded.
        if (AssetsManager.IsLatestAssets())
            DataLoader.ProcessAssets();
        else
            DataLoader.CheckAssets();

        yield return new WaitUntil(() => DataLoader.IsAssetLoaded);
        // A negative theme falls back to 0, e.g. -1 becomes theme 0.
        StaticData.UI_THEME = AssetsManager.Book.Theme >= 0 ? AssetsManager.Book.Theme : 0;

        SceneLoader.Instance.GoToEngine();
    }
}
