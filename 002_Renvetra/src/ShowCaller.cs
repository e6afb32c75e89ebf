/// <summary>
/// Command with one flag, IsCallerShown, which defaults to true.
/// </summary>
public class ShowCaller : Command
{
    public bool IsCallerShown = true;
}
