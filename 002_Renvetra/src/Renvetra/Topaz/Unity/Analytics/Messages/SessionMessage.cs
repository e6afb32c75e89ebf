/*
 * Session record: user, start time, elapsed float session time and RenvetraID.
 */
using System;

namespace Renvetra.Topaz.Unity.Analytics.Messages
{
    public class SessionMessage
	{
		public string UserID { get; set; }

		public DateTime StartTime { get; set; }
		public float SessionTime { get; set; }
		public string RenvetraID { get; set; }

	}
}
