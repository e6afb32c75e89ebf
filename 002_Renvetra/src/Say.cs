/*
 * Dialogue line data: speaker name and alias, expression, text, target and display flags.
 */
using System;

[Serializable]
public class Say : Command
{
	public string CharacterName;
	public string Alias;
	public string ExpressionName;
	public string Dialog;
	public string To;
	public bool IsThinking;
    public bool IsNameHidden;
}
