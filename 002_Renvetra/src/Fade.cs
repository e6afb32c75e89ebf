/*
 * Fade command data: duration and target alpha default to 1, colour to black.
 */
using System;
using UnityEngine;

[Serializable]
public class Fade : Command
{
	public float Duration = 1f;
	public float TargetAlpha = 1f;
	public UnityEngine.Color FadeColor = UnityEngine.Color.black;
}
