/// <summary>
/// Choice subtype with no extra fields; only its type differs.
/// </summary>
public class ChatChoice : Choice {
    
}
