/*
 * Bookmark list with lookup of the first entry for a book id (null if none) and a count of
 * bookmarked entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeBookmarks
{
    public List<BookmarkData> List;

    public BookmarkData GetBookmarkById(string id)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].BookId == id)
            {
                return List[i];
            }
        }
        return null;
    }

    /// <summary>
    /// For example, three entries with two flagged return 2, and an empty list returns 0.
    /// </summary>
    public int GetActiveBookmark()
    {
        int res = 0;
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i].IsBookmarked)
            {
                res++;
            }
        }
        return res;
    }
}
