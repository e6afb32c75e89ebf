/*
 * Event upload shape: an EventEntryMessage ties a user and session to a list of EventBatch
 * entries, each grouping EventData under one event group and name.
 */
using Renvetra.Topaz.Unity.Analytics.Helpers;
using System.Collections.Generic;

namespace Renvetra.Topaz.Unity.Analytics.Messages
{
    public class EventEntryMessage
	{
		public string UserID { get; set; }
		public string SessionID { get; set; }
		public List<EventBatch> GameEventBatchData { get; set; }
	}

	public class EventBatch
	{
		public string EventGroup { get; set; }
		public string EventName { get; set; }
		public List<EventData> GameEventData { get; set; }
	}
}
