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
    /// Copies list containers but shares their Variable and ChapterHeader elements; a null other
    /// leaves every field default, and null lists in other throw.
    /// </summary>
    public Book(Book other)
    {
        if (other != null)
        {
            this.Id = other.Id;
            this.Title = other.Title;
            this.Summary = other.Summary;
            this.IsCompleted = other.IsCompleted;
            this.ChapterList = new List<ChapterHeader>(other.ChapterList);
            this.UsedVariable = new List<Variable>(other.UsedVariable);
        }
    }
}
