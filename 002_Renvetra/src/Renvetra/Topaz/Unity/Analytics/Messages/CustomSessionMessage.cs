/*
 * One custom session record: owner and session IDs, start time, elapsed time as a float, and the
 * list of EventData attached to it.
 */
using Renvetra.Topaz.Unity.Analytics.Helpers;
using System;
using System.Collections.Generic;

namespace Renvetra.Topaz.Unity.Analytics.Messages
{
    public class CustomSessionMessage
    {
        public string UserID { get; set; }
        public string SessionID { get; set; }
        public DateTime CustomSessionStart { get; set; }
        public float CustomSessionTime { get; set; }
        public List<EventData> CustomSessionData { get; set; }
    }
}
