/// <summary>
/// Command holding an integer effect type and a wait-until-finished flag.
/// </summary>
public class PlayEventVFX : Command {
    public int VFXType;
    public bool WaitUntilFinished;
}
