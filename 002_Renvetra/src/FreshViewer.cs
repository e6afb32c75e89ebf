/*
 * Shows the fresh books section from HomeDataManager.FreshBooks using pooled FreshItem rows. On
 * Start, PopulateFreshBook spawns any missing rows, and UpdateView fills them. UpdateView also
 * hides the section when the list is empty, lays out the parent content table again, and arms a
 * 0.2-second timer, after which Update lays out the fresh table once more. A row's new badge shows
 * when the player has no bookmark for the book or has seen fewer chapters than it now has.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreshViewer : MonoBehaviour {

    public GameObject Container;
    public GameObject PaddingBottom;
    public ObjectPool FreshPool;
    public UITable FreshTable;

    private List<FreshItem> _items = new List<FreshItem>();
    /// <summary>
    /// Seconds until the delayed table layout. Zero or less means no layout is pending.
    /// </summary>
    private float _waitReposition;

    [ContextMenu("Spawn featured")]
    public void Test() {
        SpawnObject(2);
    }
    
	void Start () {
        PopulateFreshBook();
    }
	
	void Update () {

        if (_waitReposition > 0) {
            _waitReposition -= Time.deltaTime;
            if (_waitReposition <= 0) {
                FreshTable.Reposition();
            }
        }

    }

    public void PopulateFreshBook()
    {
        // Rows are only ever added; rows past the end of a shorter list are hidden in SetFreshBook.
        if (_items == null || _items.Count < HomeDataManager.FreshBooks.List.Count)
        {
            int total = HomeDataManager.FreshBooks.List.Count - _items.Count;
            SpawnObject(total);
        }

        UpdateView();
    }

    void SetFreshBook()
    {
        // Rows past the end of the list, left from an earlier, longer one, are hidden like empty
        // entries.
        for (int i = 0; i < _items.Count; i++)
        {
            Book data = i < HomeDataManager.FreshBooks.List.Count ? HomeDataManager.FreshBooks.List[i] : null;
            if (data == null)
            {
                _items[i].gameObject.SetActive(false);
                FreshTable.Reposition();
                continue;
            }
            _items[i].gameObject.SetActive(true);
            _items[i].SetFresh(data.Id, data.Title, data.Summary, HomeAssetsManager.LoadBanner(data.Id));
            BookmarkData bookInfo = HomeDataManager.Bookmarks.GetBookmarkById(data.Id);
            if (bookInfo != null)
            {
                // For example, a bookmark that last saw 4 chapters of a 5-chapter book shows the
                // badge. DetailViewer.SetUpDetail raises the seen count, which clears the badge
                // the next time this runs.
                if (bookInfo.TotalLastSeenCh < data.ChapterList.Count)
                {
                    _items[i].SetNewNotif(true);
                }
                else
                {
                    _items[i].SetNewNotif(false);
                }
            }
            else
            {
                _items[i].SetNewNotif(true);
            }
        }
    }

    void UpdateView() {
        SetFreshBook();
        if (HomeDataManager.FreshBooks.List.Count == 0)
        {
            Container.SetActive(false);
            HomeUIViewer.Instance.ContentTable.Reposition();
        }
        else
        {
            Container.SetActive(true);
            HomeUIViewer.Instance.ContentTable.Reposition();
        }

        _waitReposition = .2f;
    }

    void SpawnObject(int count) {
        for (int i = 0; i < count; i++) {
            GameObject go = FreshPool.GetPooledObject();
            FreshItem comp = go.GetComponent<FreshItem>();
            if (comp != null) {
                comp.gameObject.SetActive(true);
                _items.Add(comp);
            }
        }
        // The padding object is moved after the new rows so it stays at the bottom of the table.
        PaddingBottom.transform.SetAsLastSibling();
        FreshTable.Reposition();
    }
}
