/// <summary>
/// Video-call dialogue data: character id and name, alias, expression, text and position.
/// </summary>
public class SayVideoCall : Command
{
    public string CharaId;
    public string CharacterName;
    public string Alias;
    public string ExpressionName;
    public string Dialog;
    public string Position;
}
