namespace Renvetra.Topaz.Unity.Central.Messages
{
	/// <summary>
	/// Platform type. Indicate platform type on which Topaz will run.
	/// </summary>
	public enum PlatformType
	{
		ANDROID,
		IOS,
		WINDOWS,
		LINUX,
		OSX,
		UNITY_EDITOR,
		TIZEN,
		/// <summary>
		/// TIZEN is 6; OTHER stays 99 whatever is added before it.
		/// </summary>
		OTHER = 99
	}
}
