/*
 * Book list with lookup of the first book by id, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeBooks
{
    public List<Book> List;
	
	/// <summary>
	/// Starting with an empty list lets GetBookById run on a new instance.
	/// </summary>
	public HomeBooks()
    {
        List = new List<Book>();
    }

    public Book GetBookById(string id)
    {
        for(int i = 0; i < List.Count; i++)
        {
            if(List[i].Id == id)
            {
                return List[i];
            }
        }
        return null;
    }
}
