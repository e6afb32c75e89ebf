/// <summary>
/// Marker command with no fields of its own beyond the base.
/// </summary>
public class EndVideoCall : Command {
    
}
