/*
 * Shows at most one news pop-up as a step in a queue and reports back through QueueItem.OnFinish.
 * IsNotifAvailable checks a stored play flag and a stored UTC time, then picks the first news
 * entry not yet logged. If more than 10 hours have passed, it renews the time and returns true.
 * CheckNotif then shows that entry in NewsViewer, downloading its image first when there is one.
 * Approving logs the entry and opens its link; cancelling, a failed download or nothing to show
 * just finishes the step.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class NewsController : MonoBehaviour
{
    public QueueItem QueueItem;

    private static NewsController _instance;
    public static NewsController Instance { get { return _instance; } }

    private int _newsIdx = 0;

    private void Awake()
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

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void QueueNews()
    {
        CheckNotif();
    }
    
    /// <summary>
    /// Relies on IsNotifAvailable having set _newsIdx to the entry to show.
    /// </summary>
    private void CheckNotif()
    {
        if (IsNotifAvailable())
        {
            if (!string.IsNullOrEmpty(HomeDataManager.News.List[_newsIdx].ImageLink))
            {
                StartCoroutine(DownloadImage(HomeDataManager.News.List[_newsIdx].ImageLink));
            }
            else
            {
                NewsViewer.Instance.OnApproved += GoToLink;
                NewsViewer.Instance.OnCancel += CancelNews;
                NewsViewer.Instance.SetNews(
                    HomeDataManager.News.List[_newsIdx].Title,
                    HomeDataManager.News.List[_newsIdx].Desc,
                    HomeDataManager.News.List[_newsIdx].Link,
                    null);
                NewsViewer.Instance.DisplayNews();
            }
        }
        else
        {
            QueueItem.OnFinish.Invoke();
        }
    }
    
    private IEnumerator DownloadImage(string imgUrl)
    {
        WWW imageWWW = new WWW(imgUrl);

        yield return imageWWW;

        // On a download error no pop-up opens and the queue goes on.
        if (imageWWW.error == null)
        {
            NewsViewer.Instance.OnApproved += GoToLink;
            NewsViewer.Instance.OnCancel += CancelNews;
            NewsViewer.Instance.SetNews(
                HomeDataManager.News.List[_newsIdx].Title,
                HomeDataManager.News.List[_newsIdx].Desc,
                HomeDataManager.News.List[_newsIdx].Link,
                imageWWW.texture);
            NewsViewer.Instance.DisplayNews();
        }
        else
        {
            Debug.Log("WWW Image Error: " + imageWWW.error);
            QueueItem.OnFinish.Invoke();
        }
    }
    
    public bool IsNotifAvailable()
    {
        // Nothing is shown until the stored has_play flag is 1.
        bool hasPlay = LocalStorageRepository.GetInt("has_play", 0) == 1;
        if(!hasPlay) return false;
      
        string surveyData = LocalStorageRepository.GetString("g_survey", string.Empty);
        // The first check only records the current time and shows nothing, so the earliest pop-up
        // comes on a check more than 10 hours later.
        if (string.IsNullOrEmpty(surveyData))
        {
            surveyData = DateTime.UtcNow.ToString("s");
            LocalStorageRepository.SetString("g_survey", surveyData);
            return false;
        }
      
        // The stored time is written in the sortable format, which reads back in any culture.
        TimeSpan diff = DateTime.UtcNow - Convert.ToDateTime(surveyData);
      
        if (HomeDataManager.News != null && HomeDataManager.News.List != null)
        {
            int newsIdx = -1;
            for (int i = 0; i < HomeDataManager.News.List.Count; i++)
            {
                // Survey entries are skipped here; SurveyController handles them.
                if(HomeDataManager.News.List[i].Type == (int)EnumList.NewsType.SurveyHome) continue;
                
                // An entry counts as seen once nlog_ plus its id is stored as 1, which GoToLink
                // does. CancelNews does not set it, so a cancelled entry can be picked again.
                bool isLog = LocalStorageRepository.GetInt("nlog_" + HomeDataManager.News.List[i].Id, 0) == 1;
                if (!isLog)
                {
                    newsIdx = i;
                    // _newsIdx is set even if the 10-hour check below fails; CheckNotif reads it
                    // only after a true result.
                    _newsIdx = i;
                    break;
                }
            }

            // The time is renewed only when a pop-up will show. For example, 11 hours since the
            // stored time returns true and resets the clock, while 9 hours returns false and
            // leaves it.
            if (newsIdx >= 0 && diff.TotalHours > 10)
            {
                surveyData = DateTime.UtcNow.ToString("s");
                LocalStorageRepository.SetString("g_survey", surveyData);
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    public void GoToLink(string url)
    {
        LocalStorageRepository.SetInt("nlog_" + HomeDataManager.News.List[_newsIdx].Id, 1);

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
        
        QueueItem.OnFinish.Invoke();
    }

    public void CancelNews()
    {
        QueueItem.OnFinish.Invoke();
    }
}
