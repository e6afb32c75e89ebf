/*
 * Serializable book metadata; GetChapterIndex finds a chapter's position by a linear search of
 * ChapterList by Id.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class BookHeader
{
	public string Id;
	public string Title;
	public string Alias;
	public string Summary;
	public string AuthorName;
	public string DetailAuthor;
	public string AuthorId;
	public bool IsCompleted;
	public List<ChapterHeader> ChapterList;
	public List<CG> CGList;
	public string ReleaseDay;
	public Dictionary<string, string> Genre;		

	public BookHeader() { }

	public int GetChapterIndex(string chapterId)
	{
		// Returns the first match, so duplicate Ids resolve to the earliest chapter; -1 means no
		// chapter matched.
		for (int i = 0; i < ChapterList.Count; i++)
		{
			if (ChapterList[i].Id == chapterId)
			{
				return i;
			}
		}

		return -1;
	
	}
}
