/*
 * Lists a titled set of books using pooled FreshItem rows in a table. SetBooks grows the pool only
 * by the shortfall, fills one row per book with its banner and no new badge, and hides the rows
 * left over.
 */
using UnityEngine;
using System.Collections.Generic;

public class FilterViewer : MonoBehaviour {

    public ObjectPool BookPool;
    public UITable BookTable;
    public UILabel Title;

    private List<FreshItem> _items;

    public void SetBooks(string title, List<Book> books) {
        Title.text = title;
        // Rows are never removed: with 8 rows and 3 books, rows 3 to 7 are hidden.
        if (_items == null || _items.Count < books.Count)
        {
            if (_items == null)
            {
                _items = new List<FreshItem>();
            }
            SpawnObject(books.Count - _items.Count);
        }

        for (int i = 0; i < _items.Count; i++)
        {
            if (i < books.Count)
            {
                // Each row is switched off while its content is replaced and switched back on
                // afterward.
                _items[i].gameObject.SetActive(false);
                _items[i].SetFresh(books[i].Id, books[i].Title, books[i].Summary, HomeAssetsManager.LoadBanner(books[i].Id));
                _items[i].SetNewNotif(false);
                _items[i].gameObject.SetActive(true);
            }
            else {
                _items[i].gameObject.SetActive(false);
            }
        }
    }

    void SpawnObject(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = BookPool.GetPooledObject();
            FreshItem comp = go.GetComponent<FreshItem>();
            if (comp != null)
            {
                // New rows start inactive, and SetBooks activates the ones it fills.
                comp.gameObject.SetActive(false);
                _items.Add(comp);
            }
        }
        BookTable.Reposition();
    }
}
