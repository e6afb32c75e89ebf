/*
 * Keeps a per-chapter reading timer across sessions: Start resumes it from the value stored under
 * "sess_" plus the chapter id, pausing or going back saves it, and finishing the chapter stops it,
 * reports it through TopazAnalytics with book and chapter details, then resets the stored value to
 * 0.
 */
using UnityEngine;

public class ChapterSessionManager : MonoBehaviour
{
    public SessionTimer Timer;

	void Start () {
        VisnovController.Instance.OnSendChapterFinish += SendSession;
        VisnovController.Instance.OnBack += SaveSession;

        float finalTime = LocalStorageRepository.GetFloat("sess_"+AssetsManager.Chapter.Id, 0);

        Timer.StartCount(finalTime);
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
            SaveSession();
    }

    private void SaveSession()
    {
        LocalStorageRepository.SetFloat("sess_"+AssetsManager.Chapter.Id, Timer.Timer);
    }

    private void SendSession()
    {
        Timer.StopCount();

        TopazAnalytics.SendSessionChapter(
            AssetsManager.Book.Id,
            AssetsManager.Book.AuthorId,
            AssetsManager.Chapter.Id,
            AssetsManager.Book.GetChapterIndex(AssetsManager.Chapter.Id),
            Timer.Timer
        );

        LocalStorageRepository.SetFloat("sess_" + AssetsManager.Chapter.Id, 0);
    }
}
