/// <summary>
/// Command with no fields beyond the base Command ones.
/// </summary>
public class StopVFX : Command
{
}
