/// <summary>
/// Command with no fields beyond those every Command has.
/// </summary>
public class EndChat : Command {
    
}
