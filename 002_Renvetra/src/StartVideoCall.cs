/// <summary>
/// Call setup data: calling flag, caller name, alias, and accepted and rejected routes.
/// </summary>
public class StartVideoCall : Command {
    public bool IsCalling;
    public string CallerName;
    public string Alias;
    public string AcceptedRoute;
    public string RejectedRoute;
}
