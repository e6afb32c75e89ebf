/*
 * Serializable command selecting a character's body, eyes and mouth, each given by both id and
 * name.
 */
using System;

[Serializable]
public class SetCharacter : Command
{
    public string CharaId;
    public string CharaName;
    public string BodyId;
    public string EyesId;
    public string MouthId;

    public string BodyName;
    public string EyesName;
    public string MouthName;
}
