/*
 * Builds one genre row. PopulateGenre scans every book in HomeDataManager.AllBooks and spawns a
 * pooled FreshItem for each book tagged with the genre (case-insensitive). Each item is marked new
 * unless its bookmark has seen every chapter. A row with no items hides itself. Otherwise it
 * repositions now and again after a 0.2 s countdown in Update, which also repositions the parent
 * genre table and the home content table.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenreViewer : MonoBehaviour
{
	public GameObject Container;
	
	public GameObject PaddingBottom;

	public ObjectPool FreshPool;
	
	public UITable GenreTable;

	public UILabel GenreName;
	
	private List<FreshItem> _items = new List<FreshItem>();

	/// <summary>
	/// Seconds left before the delayed relayout; 0 means none is pending.
	/// </summary>
	private float _waitReposition = 0;
	
	private void Update()
	{
		if (_waitReposition > 0)
		{
			_waitReposition -= Time.deltaTime;
			if (_waitReposition <= 0)
			{
				GenreTable.Reposition();
				GenreBlockViewer.Instance.Table.Reposition();
				HomeUIViewer.Instance.ContentTable.Reposition();
			}
		}
	}
	
	public void SetName(string name)
	{
		GenreName.text = name;
	}
	
	public void PopulateGenre(string genre)
	{
		if (HomeDataManager.AllBooks == null)
			return;
		
		for (int i = 0; i < HomeDataManager.AllBooks.List.Count; i++)
		{
			if (HomeDataManager.AllBooks.List[i].Genre != null)
			{
				foreach (string gIds in HomeDataManager.AllBooks.List[i].Genre.Keys)
				{
					// A book whose Genre keys match more than once, e.g. keys differing only in
					// case, gets one item per match.
					if(gIds.Equals(genre, System.StringComparison.OrdinalIgnoreCase))
						SpawnItem(HomeDataManager.AllBooks.List[i]);
				}
			}
		}
		
		// Keeps the padding after all spawned items in the table's order.
		PaddingBottom.transform.SetAsLastSibling();
		if (_items == null || _items.Count == 0)
			gameObject.SetActive(false);
		else
		{
			GenreTable.Reposition();
			_waitReposition = 0.2f;
		}
	}

	private void SpawnItem(Book book)
	{
		GameObject obj = FreshPool.GetPooledObject();
		FreshItem item = obj.GetComponent<FreshItem>();
		
		if (item != null)
		{
			item.gameObject.SetActive(true);
			item.SetFresh(book.Id, book.Title, book.Summary, HomeAssetsManager.LoadBanner(book.Id));

			BookmarkData data = HomeDataManager.Bookmarks.GetBookmarkById(book.Id);
			if (data != null)
			{
				// E.g. with 3 of 5 chapters last seen the badge shows, and with 5 of 5 it is
				// hidden; a book with no bookmark counts as new.
				if(data.TotalLastSeenCh < book.ChapterList.Count)
					item.SetNewNotif(true);
				else
					item.SetNewNotif(false);
			}
			else
			{
				item.SetNewNotif(true);
			}
			
			_items.Add(item);
		}
	}
}
