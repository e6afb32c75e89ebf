/*
 * Opens a filtered book list. FilterBook takes a filter type and an id, collects matching books
 * from HomeDataManager, and passes a heading and the list to FilterViewer before opening the page
 * through PageViewer. An unknown id or an empty result leaves the screen unchanged.
 */
using UnityEngine;

public class FilterUIListener : MonoBehaviour {

    private static FilterUIListener _instance;
    public static FilterUIListener Instance { get { return _instance; } }

    public FilterViewer Viewer;
    public SettingsViewer PageViewer;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// type is compared against EnumList.QFilter values cast to int; None, or any value not listed,
    /// does nothing.
    /// </summary>
    public void FilterBook (int type, string id)
    {
        if(type == (int)EnumList.QFilter.None)
        { 
            return;
        } else if (type == (int)EnumList.QFilter.Book)
        {
			Book book = HomeDataManager.GetBook(id);
			if (book == null)
				return;

			System.Collections.Generic.List<Book> bookList = new System.Collections.Generic.List<Book>();
			bookList.Add(book);
			Viewer.SetBooks(book.Title, bookList);
			PageViewer.OpenSetting();
            return;
        }
        else if (type == (int)EnumList.QFilter.Author)
        {
			System.Collections.Generic.List<Book> bookList = HomeDataManager.GetByAuthor(id);
            if (bookList.Count == 0)
                return;

			// The heading is the first book's author name, so the list must be non-empty, as
			// checked above.
			Viewer.SetBooks(bookList[0].AuthorName, bookList);
			PageViewer.OpenSetting();
			return;
        } else if (type == (int)EnumList.QFilter.Genre)
        {
            // The genre id must be a key in GenreList, whose value becomes the heading.
            if (!HomeDataManager.GenreList.ContainsKey(id))
                return;

			System.Collections.Generic.List<Book> bookList = HomeDataManager.GetByGenre(id);
            if(bookList.Count == 0)
                return;

			Viewer.SetBooks(HomeDataManager.GenreList[id], bookList);
			PageViewer.OpenSetting();
			return;
        }   
    }

}
