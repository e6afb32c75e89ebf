/// <summary>
/// Choice subtype that adds no fields of its own.
/// </summary>
public class ChoiceVideo : Choice {
    
}
