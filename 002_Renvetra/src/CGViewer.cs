/*
 * Builds the picture album for the book whose id is in StaticData.SELECTED_BOOK_ID. PrepareCGs
 * sets the title and banner and grows the pooled tile list to the book's picture count. It
 * collects the bookmarked pictures that AssetsManager reports as unavailable; if there are any, it
 * downloads them and then calls SetUpCGs, otherwise it calls SetUpCGs at once. SetUpCGs sorts the
 * pictures by chapter, shows one locked tile per picture and requests each icon. SetItem then
 * matches a loaded icon to its tile by id and unlocks the tile only if the bookmark holds that
 * picture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CGViewer : MonoBehaviour
{
    public ObjectPool ItemPool;
    public UITable CGTable;
    public UILabel BookTitle;
    public UITexture BookBanner;
    public GameObject EmptyContainer;

    private List<CGItem> _items;

    private void SpawnObject(int count)
    {
        // _items is created lazily, and PrepareCGs treats null as zero tiles.
        if (_items == null)
        {
            _items = new List<CGItem>();
        }

        for (int i = 0; i < count; i++)
        {
            GameObject go = ItemPool.GetPooledObject();
            CGItem item = go.GetComponent<CGItem>();
            if (item != null)
            {
                // New tiles start hidden; SetUpCGs decides which ones to show.
                item.gameObject.SetActive(false);
                _items.Add(item);
            }
        }

        CGTable.Reposition();
    }

    public void PrepareCGs()
    {
        Book book = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);
        BookmarkData bookmark = HomeDataManager.Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);

        BookTitle.text = book.Title;
        BookBanner.mainTexture = HomeAssetsManager.LoadBanner(book.Id);

        // A book with no picture list shows the empty state.
        if (book.CGList == null)
        {
            SetUpCGs();
            return;
        }

        // Only the shortfall is spawned, e.g. 3 tiles held and 5 pictures needed spawns 2; extra
        // tiles are kept and hidden in SetUpCGs.
        if (_items == null || _items.Count < book.CGList.Count)
        {
            if (_items == null)
            {
                SpawnObject(book.CGList.Count);
            }
            else
            {
                SpawnObject(book.CGList.Count - _items.Count);
            }
        }

        List<string> list = new List<string>();

        if (bookmark != null && bookmark.CGList != null)
        {
            for (int i = 0; i < bookmark.CGList.Count; i++)
            {
                bool isAvailable = AssetsManager.IsCGAvailable(book.Id, bookmark.CGList[i]);
                if (!isAvailable)
                {
                    list.Add(bookmark.CGList[i]);
                }
            }
        }

        if (list.Count > 0)
        {
            HomeAssetsManager.DownloadCGs(book.Id, list, SetUpCGs, FailedDownload);
        }
        else
        {
            SetUpCGs();
        }

        // Repositions the table 0.1 s later, after PrepareCGs has returned.
        StartCoroutine(WaitReposition());
    }

    private IEnumerator WaitReposition()
    {
        yield return new WaitForSeconds(0.1f);
        CGTable.Reposition();
    }

    private void FailedDownload(int errorCode, string msg)
    {
        Debug.Log("Error download");
    }

    private void SetUpCGs()
    {
        Book book = HomeDataManager.GetBook(StaticData.SELECTED_BOOK_ID);
        
        if (book.CGList != null)
        {
            EmptyContainer.SetActive(false);
            // Sorting the book's list in place by chapter index fixes the order in which tile i
            // maps to picture i in the loop below.
            book.CGList.Sort(delegate(CG c1, CG c2)
            {
                return c1.ChapterIdx.CompareTo(c2.ChapterIdx);
            });
        }
        else
        {
            EmptyContainer.SetActive(true);
        }

        for (int i = 0; _items != null && i < _items.Count; i++)
        {
            if (book.CGList != null && i < book.CGList.Count)
            {
                _items[i].gameObject.SetActive(true);

                // Each tile starts locked with no icon. SetItem unlocks it when its icon arrives
                // and the reader has that picture.
                _items[i].SetLocked(true);
                _items[i].SetCGIcon(book.CGList[i].Id, null, book.CGList[i].Tagline);
                _items[i].SetChapterInfo(book.CGList[i].ChapterIdx);

                LoadIcon(book.CGList[i].Id);
            }
            else
            {
                _items[i].gameObject.SetActive(false);
            }
        }
    }

    private void LoadIcon(string iconId)
    {
        AssetsManager.LoadCGLocal(iconId, "Album", SetItem, FailLoadCG);
    }

    private void SetItem(string assetId, Texture2D texture)
    {
        BookmarkData bookmark = HomeDataManager.Bookmarks.GetBookmarkById(StaticData.SELECTED_BOOK_ID);

        // The callback carries only the asset id, so the tile is found by matching CGId, and the
        // first match wins.
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].CGId == assetId)
            {
                // A book with no bookmark keeps every tile locked.
                if (bookmark != null && bookmark.HasCG(assetId))
                {
                    _items[i].SetLocked(false);
                }
                
                _items[i].SetCGIcon(assetId, texture);
                break;
            }
        }
    }

    private void FailLoadCG(string msg)
    {
        Debug.Log("FAIL LOAD CG");
    }
}
