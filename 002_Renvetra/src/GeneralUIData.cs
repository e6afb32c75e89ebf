/*
 * Pairs an opened UI's id with the action that closes it, for HomeUIViewer's back-button stack.
 */
using UnityEngine;
using UnityEngine.Events;

public class GeneralUIData
{
	public string Id;

	public UnityAction OnClose = () => {};

	public GeneralUIData(string id, UnityAction closeAction)
	{
		Id = id;
		OnClose = closeAction;
	}
}
