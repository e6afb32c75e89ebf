using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Which direction the tween should play in
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Play in reverse.
		/// </summary>
		Reverse = -1,

		/// <summary>
		/// Toggle the direction based on where the tween currently is.
		/// </summary>
		Toggle = 0,

		/// <summary>
		/// Play forward.
		/// </summary>
		Forward = 1,
	}

	/// <summary>
	/// What to do with the tweened object when playback is finished
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// Do not disable the game object.
		/// </summary>
		DoNotDisable = 0,

		/// <summary>
		/// Disable the game object if animating in reverse.
		/// </summary>
		DisableAfterReverse = -1,

		/// <summary>
		/// Disable the game object if animating forward.
		/// </summary>
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do with the tweened object when playback is finished
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// Do not do anything. The animation is assumed to be enabled.
		/// </summary>
		DoNothing = 0,

		/// <summary>
		/// Set the object as active before playback and play normally.
		/// </summary>
		EnableThenPlay = 1,

		/// <summary>
		/// Play the animation even if the game object is disabled at the moment.
		/// </summary>
		IgnoreDisabledState = 2,
	}
}
