/// <summary>
/// SetCharacter subtype with no extra fields, reusing its body, eyes and mouth data.
/// </summary>
public class SetVideoCaller : SetCharacter
{
}
