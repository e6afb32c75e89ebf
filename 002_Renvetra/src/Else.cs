/// <summary>
/// Command carrying an indent level, as If and End also do.
/// </summary>
public class Else : Command
{
    public int IndentLevel;
}
