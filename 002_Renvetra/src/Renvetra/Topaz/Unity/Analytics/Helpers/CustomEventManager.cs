/*
 * Collects string key and value pairs for a custom event in the order pushed, keeping duplicate
 * keys as separate entries.
 */
using System.Collections.Generic;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class CustomEventManager
    {
        private List<EventData> _eventData;

        public CustomEventManager()
        {
            _eventData = new List<EventData>();
        }

        public void PushEvent(string key, string value)
        {
            _eventData.Add(new EventData()
            {
                Key = key,
                Value = value
            });
        }

        public void ClearEventData()
        {
            _eventData.Clear();
        }

        public List<EventData> GetEventData()
        {
            // Returns the live list, so a later ClearEventData also empties the list any caller is
            // holding.
            return _eventData;
        }

    }

    public class EventData
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
