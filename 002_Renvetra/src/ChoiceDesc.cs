/*
 * Command carrying a choice description and a title that defaults to empty.
 */
using System;

[Serializable]
public class ChoiceDesc : Command {
    public string Description;
    public string Title = string.Empty;
}
