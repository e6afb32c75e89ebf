/// <summary>
/// Holds bracketed marker strings. Each value includes its square brackets, so a match must use the
/// full text.
/// </summary>
public class ExcelConstant
{
    public const string START_OPTION = "[Start Option]";
    public const string OPTION = "[Option]";
    public const string END_OPTION = "[End Option]";
    public const string FADE = "[Fade]";
    public const string PLAYER = "[$Player]";
    public const string NARRATION = "[Narration]";
    public const string END_CHAPTER = "[End Chapter]";
}
