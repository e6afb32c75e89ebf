/*
 * Fills the home screen's bookmark row from HomeDataManager.Bookmarks. PopulateBookmarks reads the
 * active count and pulls more pooled tiles when the list is short. SetBookmarks then hides every
 * tile and shows one per bookmarked entry, in list order. The container is hidden when nothing is
 * active, and the home content table is repositioned either way so the layout follows.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class BookmarkViewer : MonoBehaviour
{
    public GameObject Container;
    public ObjectPool BookmarkPool;
    public UITable BookmarkTable;
    
    private List<BookmarkItem> _items = new List<BookmarkItem>();

    [ContextMenu("Spawn featured")]
    public void Test()
    {
        SpawnObject(2);
    }

	void Start()
    {
	    PopulateBookmarks();
	}

    public void PopulateBookmarks()
    {
        int totalActive = HomeDataManager.Bookmarks.GetActiveBookmark();
        // _items only grows here; tiles beyond what is needed are hidden by SetBookmarks rather
        // than removed.
        if (totalActive > _items.Count)
        {
            SpawnObject(totalActive);
        }

        SetBookmarks();
        
        if (totalActive == 0)
        {
            Container.SetActive(false);
            HomeUIViewer.Instance.ContentTable.Reposition();
        }
        else
        {
            Container.SetActive(true);
            HomeUIViewer.Instance.ContentTable.Reposition();
        }

        // Replaces the detail view's close callback with an empty one, dropping any listener set
        // earlier.
        DetailViewer.Instance.BackListener.OnClosed = () => { };
    }

    private void SpawnObject(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = BookmarkPool.GetPooledObject();
            BookmarkItem item = go.GetComponent<BookmarkItem>();
            item.Init();
            if (item != null)
            {
                item.gameObject.SetActive(true);
                _items.Add(item);
            }
        }
        
        BookmarkTable.Reposition();
    }

    private void SetBookmarks()
    {
        // Every tile is hidden first; only tiles paired with a bookmarked entry below are shown
        // again.
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(false);
        }
        
        int idx = 0;

        // idx advances once per bookmarked entry, so tile idx pairs with the idx-th bookmarked
        // entry of the list.
        for (int i = 0; i < HomeDataManager.Bookmarks.List.Count; ++i)
        {
            if (!HomeDataManager.Bookmarks.List[i].IsBookmarked) continue;
            
            Book book = HomeDataManager.GetBook(HomeDataManager.Bookmarks.List[i].BookId);

            if (book == null) 
            {
                _items[idx].gameObject.SetActive(false);
            }
            else
            {
                _items[idx].gameObject.SetActive(true);
                
                int chapter = book.GetChapterIndex(HomeDataManager.Bookmarks.List[i].LastChapter);
                // A negative chapter index is clamped to 0. The chapter + 1 below makes it
                // 1-based, e.g. index 2 in a 5-chapter book gives 3/5 = 0.6.
                if (chapter < 0)
                {
                    chapter = 0;
                }
                    
                _items[idx].SetBookmark(HomeDataManager.Bookmarks.List[i].BookId, HomeAssetsManager.LoadIcon(book.Id), book.Title);
                _items[idx].SetProgress(book.ChapterList.Count, chapter + 1);

                // Only the first value in the genre dictionary is shown, because the loop breaks
                // after one.
                if (book.Genre != null && book.Genre.Count > 0)
                {
                    foreach (string g in book.Genre.Values)
                    {
                        _items[idx].SetGenre(g);
                        break;
                    }
                }
                
                // The new-content dot shows when the book now lists more chapters than the count
                // recorded as last seen, e.g. 8 seen against 10 listed.
                if(HomeDataManager.Bookmarks.List[i].TotalLastSeenCh < book.ChapterList.Count)
                {
                    _items[idx].SetNewNotif(true);
                }
                else
                {
                    _items[idx].SetNewNotif(false);
                }
            }
            
            BookmarkTable.Reposition();
            
            idx++;
        }

        for (int i = idx; i < _items.Count; i++)
        {
            _items[idx].gameObject.SetActive(false);
        }
    }
    
    public void RemoveBookmark(string bookId)
    {
        
    }

    public void AddBookmark(string bookId)
    {
        
    }
}
