using System.Collections.Generic;

[System.Serializable]
public class Book : BookHeader
{
    public int Theme;
    
    public List<Variable> UsedVariable;

    public Book()
    {
    }

    /// <summary>
    /// Copies the chapter and variable lists but shares their elements, the CG list and the genres;
    /// a null other leaves every field default, and a null chapter or variable list in other throws.
    /// </summary>
    public Book(Book other)
    {
        if (other != null)
        {
            this.Id = other.Id;
            this.Title = other.Title;
            this.Alias = other.Alias;
            this.Summary = other.Summary;
            this.AuthorName = other.AuthorName;
            this.DetailAuthor = other.DetailAuthor;
            this.AuthorId = other.AuthorId;
            this.IsCompleted = other.IsCompleted;
            this.ChapterList = new List<ChapterHeader>(other.ChapterList);
            this.CGList = other.CGList;
            this.ReleaseDay = other.ReleaseDay;
            this.Genre = other.Genre;
            this.Theme = other.Theme;
            this.UsedVariable = new List<Variable>(other.UsedVariable);
        }
    }
}
