/// <summary>
/// Command with a wait flag and a duration, the same fields as StopAmbience.
/// </summary>
public class StopBGM : Command
{
    public bool WaitUntilFinished;
    public float Duration;
}
