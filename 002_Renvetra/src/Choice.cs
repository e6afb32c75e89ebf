/*
 * Data for one selectable option, with price and timer defaulting to -1.
 */
using System;

[Serializable]
public class Choice : Command
{
	public string ChoiceId;
	public string TargetRoute;
	public string OptionText;
    public bool IsDefault;
    public int PremiumPrice = -1;
    public float Timer = -1f;
}
