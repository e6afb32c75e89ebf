/// <summary>
/// ChangeBG subtype with no additional fields, carrying the same background-change data.
/// </summary>
public class SetPhoneBG : ChangeBG
{
}
