/*
 * Shake command data: half-second default duration, 10 by 10 amount, no waiting.
 */
using UnityEngine;

public class ShakeCamera : Command
{
	public bool WaitUntilFinished = false;
	public float Duration = 0.5f;
	public Vector2 Amount = new Vector2(10f,10f);
}
