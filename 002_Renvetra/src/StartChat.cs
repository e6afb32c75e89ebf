/// <summary>
/// Chat opening data: popup text, title and a notification flag defaulting to true.
/// </summary>
public class StartChat : Command {
    public string PopUpText;
    public string ChatTitle;
    public bool ShowNotif = true;
}
