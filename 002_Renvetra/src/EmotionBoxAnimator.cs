/*
 * Picks a box colour animation from an expression id, compared without regard to case, and falls
 * back to Blue for any id not listed. For example, "Happy" plays Green and "calm" plays Blue.
 */
using UnityEngine;

public class EmotionBoxAnimator : MonoBehaviour {
	public Animator BoxColorAnimator;

	public void Animate(string expressionId) {
		// expressionId must not be null, since ToLower is called on it.
		if(expressionId.ToLower() == "surprised" || expressionId.ToLower() == "shy" || expressionId.ToLower() == "annoyed") {
			BoxColorAnimator.Play("Orange");
		} else if(expressionId.ToLower() == "happy" || expressionId.ToLower() == "teasing" || expressionId.ToLower() == "confident" || expressionId.ToLower() == "laugh") {
			BoxColorAnimator.Play("Green");
		} else if(expressionId.ToLower() == "sad" || expressionId.ToLower() == "worried"){
			BoxColorAnimator.Play("Grey");
		} else if(expressionId.ToLower() == "angry") {
			BoxColorAnimator.Play("Red");
		} else {
			BoxColorAnimator.Play("Blue");
		}
	}
}
