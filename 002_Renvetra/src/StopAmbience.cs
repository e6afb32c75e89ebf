/// <summary>
/// Command with a wait flag and a duration, the same fields as StopBGM.
/// </summary>
public class StopAmbience : Command
{
    public bool WaitUntilFinished;
    public float Duration;
}
