/*
 * Displays one log entry's speaker name and dialogue line.
 */
using UnityEngine;

public class LogItem : MonoBehaviour
{
	public UILabel Name;
	public UILabel Dialog;

	public void SetLog(string name, string text)
	{
		Name.text = name;
		Dialog.text = text;
	}
}
