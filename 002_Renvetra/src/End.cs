/// <summary>
/// Command carrying an indent level, matching the field on If and Else.
/// </summary>
public class End : Command
{
    public int IndentLevel;
}
