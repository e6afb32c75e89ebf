namespace GameAnalyticsSDK
{
	/// <summary>
	/// Severity error.
	/// </summary>
	public enum GAErrorSeverity
	{
		/// <summary>
		/// Values start at 1, so zero matches no member of these enums.
		/// </summary>
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5
	}

	/// <summary>
	/// Progression status.
	/// </summary>
	public enum GAProgressionStatus
	{
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	/// <summary>
	/// Resource flow type.
	/// </summary>
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink = 2
	}

	/// <summary>
	/// Gender options.
	/// </summary>
	public enum GAGender
	{
		Male = 1,
		Female = 2
	}
}
