/*
 * Row for one book in the fresh and filter lists. A null icon keeps the previous texture.
 * ClickFresh records the book as selected, opens its detail panel and clears the new badge.
 */
using UnityEngine;

public class FreshItem : MonoBehaviour {

    public UILabel Title, Description;
    public UITexture Icon;
    public GameObject NewNotif;

    private string _bookId;

    public void SetFresh(string bookId, string title, string description, Texture2D icon) {
        _bookId = bookId;
        Title.text = title;
        Description.text = description;
        if (icon != null)
        {
            Icon.mainTexture = icon;
        }
    }

    public void SetNewNotif(bool isTrue) {
        NewNotif.SetActive(isTrue);
    }

    public void ClickFresh() {
        StaticData.SELECTED_BOOK_ID = _bookId;
        DetailViewer.Instance.SetUpDetail(_bookId);
        NewNotif.SetActive(false);
    }
}
