/// <summary>
/// Plain record of a character's Id and name, with Ids for its body, eyes, mouth and avatar parts.
/// </summary>
public class CharacterData
{
    public string Id;
    public string Name;
    public string BodyId;
    public string EyesId;
    public string MouthId;
    public string AvaId;
    public string CallBody;
    public string CallEyes;
    public string CallMouth;
}
