/*
 * Upload envelope: Message holds batches, and each BatchMessage pairs the analytics ID and client
 * secret key with lists of events, sessions, transactions and custom sessions.
 */
using System.Collections.Generic;

namespace Renvetra.Topaz.Unity.Analytics.Messages
{
    public class AnalyticsMessage {
		public List<BatchMessage> Message;
	}

	public class BatchMessage {
		public string AnalyticID { get; set; }
		public string ClientSecretKey { get; set; }
		public List<EventEntryMessage> EventMessage { get; set; }
		public List<SessionMessage> SessionMessage { get; set; }
		public List<TransactionMessage> TransactionMessage { get; set; }
		public List<CustomSessionMessage> CustomSessionMessage { get; set; }
	}
}
