/// <summary>
/// Serializable chapter identity and display text, tied to its book by BookId.
/// </summary>
[System.Serializable]
public class ChapterHeader
{
    public string BookId;
    public string Id;
    public string Title;
    public string Summary;
}
