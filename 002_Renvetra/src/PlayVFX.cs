/// <summary>
/// Command holding an integer effect type and a cross-fade flag.
/// </summary>
public class PlayVFX : Command
{
    public int VFXType;
    public bool IsCrossFade;
}
