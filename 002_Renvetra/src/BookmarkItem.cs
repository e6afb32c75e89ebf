/*
 * One bookmark tile. Init blanks it, and SetBookmark, SetGenre and SetProgress fill it in.
 * ClickBookmark records the book id as the selected book and opens that book's detail view.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

public class BookmarkItem : MonoBehaviour
{
    public UITexture Icon;
    public UILabel    Title;
    public UISlider ProgressBar;
    public GameObject NewNotif;
    public UILabel Genre;
    
    private string _bookId = null;
    public string BookId { get { return _bookId; } }

    public void Init()
    {
        Icon.mainTexture = null;
        Title.text = string.Empty;
        ProgressBar.value = 0;
        ProgressBar.numberOfSteps = 0;
    }
    
    public void SetBookmark(string bookId, Texture2D icon, string title)
    {
        _bookId = bookId;
        Title.text = title;
        if (icon != null)
        {
            Icon.mainTexture = icon;
        }
    }

    public void SetGenre(string genre)
    {
        Genre.text = genre;
    }

    /// <summary>
    /// The value is current over total, and the slider gets totalChapter + 1 steps so each chapter
    /// and the empty start has its own stop. Example: 10 chapters with current 3 gives value 0.3 on
    /// 11 steps (0, 0.1 … 1.0).
    /// </summary>
    public void SetProgress(float totalChapter, float current)
    {
        float val = current / totalChapter;

        ProgressBar.numberOfSteps = ((int)totalChapter) + 1;
        ProgressBar.value = val;
    }

    public void SetNewNotif(bool isTrue)
    {
        NewNotif.SetActive(isTrue);
    }

    public void ClickBookmark()
    {
        // CGViewer.PrepareCGs later reads this selected id to build the album for this book.
        StaticData.SELECTED_BOOK_ID = _bookId;
        DetailViewer.Instance.SetUpDetail(_bookId);
       NewNotif.SetActive(false);
    }

    IEnumerator WaitOpenTween()
    {
        yield return new WaitForSeconds(0.2f);
        DetailViewer.Instance.SetUpDetail(_bookId);
    }
}
