/// <summary>
/// Marker command that adds no fields to Command.
/// </summary>
public class VibratePhone : Command
{
}
