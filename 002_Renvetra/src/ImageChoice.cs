/// <summary>
/// Data for one image option: image, route target, text, question, time, default flag, and price
/// defaulting to -1.
/// </summary>
public class ImageChoice : Command
{
    public string ChoiceId;
    public string ImageId;
    public string ImageName;
    public string TargetRoute;
    public string OptionText;
    public string Question;
    public float Time;
    public bool IsDefault;
    public int PremiumPrice = -1;
}
