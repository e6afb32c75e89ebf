/// <summary>
/// Command naming an icon by id and name, with a wait flag.
/// </summary>
public class ShowFeedback : Command
{
    public string IconId;
    public string IconName;
    public bool WaitUntilFinished;
} 
