/// <summary>
/// Command naming a character and an avatar, each by id and name.
/// </summary>
public class SetAvatar : Command {
    public string CharaId;
    public string CharaName;
    public string AvatarId;
    public string AvatarName;
}
