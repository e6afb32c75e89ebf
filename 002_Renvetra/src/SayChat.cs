/// <summary>
/// Chat line data: speaker, text, position, auto-next, and WriteSpeed defaulting to -1.
/// </summary>
public class SayChat : Command {
    public bool AutoNext;
    public string CharaName;
    public string Alias;
    public string ChatText;
    public string Position;
    public float WriteSpeed = -1f;
}
