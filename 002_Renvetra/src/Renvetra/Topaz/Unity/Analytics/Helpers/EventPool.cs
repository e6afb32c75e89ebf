/*
 * Buffers custom events in memory as batches inside one EventEntryMessage and saves that message
 * to a JSON file named by a batch id. InitEventPool must run first: it makes the folder, starts
 * the message with the current user and session ids, and writes an empty file. Inserted events
 * stay in memory until SaveEventPool or CreateNewEventBatch writes them. CreateNewEventBatch then
 * switches to a new file and empties the list.
 */
using Renvetra.Topaz.Unity.Analytics.Messages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Renvetra.Topaz.Unity.Analytics.Helpers
{
    public class EventPool
    {
        private string _currentEventFile;
        private string _currentEventID;

        private EventEntryMessage _eventMessage;

        public EventPool()
        {

        }

        public void InitEventPool()
        {
            if (!Directory.Exists(Settings.DEFAULT_EVENT_FILE_PATH))
            {
                Directory.CreateDirectory(Settings.DEFAULT_EVENT_FILE_PATH);
            }

            _currentEventID = Guid.NewGuid().ToString("N");

            // UserID and SessionID are copied here only once, so later batches keep these values
            // even if Settings changes.
            _eventMessage = new EventEntryMessage()
            {
                UserID = Settings.USER_ID,
                SessionID = Settings.SESSION_ID,
                GameEventBatchData = new List<EventBatch>()
            };

            string eventContent = JsonConvert.SerializeObject(_eventMessage);

            _currentEventFile = Settings.DEFAULT_EVENT_FILE_PATH + Settings.DEFAULT_EVENT_FILE_NAME.Replace("{eventid}", _currentEventID);

            File.WriteAllText(_currentEventFile, eventContent);
        }

        public void CreateNewEventBatch()
        {
            _currentEventID = Guid.NewGuid().ToString("N");


            // Example: with three events queued, all three are written to the old file. The path
            // then moves to the fresh id and the list is emptied, so the new file does not exist
            // until the next SaveEventPool.
            string eventContent = JsonConvert.SerializeObject(_eventMessage);

            File.WriteAllText(_currentEventFile, eventContent);


            _currentEventFile = Settings.DEFAULT_EVENT_FILE_PATH + Settings.DEFAULT_EVENT_FILE_NAME.Replace("{eventid}", _currentEventID);
            _eventMessage.GameEventBatchData.Clear();
        }

        public void InsertEventToPool(string eventName, string eventGroup, List<EventData> eventData)
        {
            _eventMessage.GameEventBatchData.Add(new EventBatch()
            {
                EventName = eventName,
                EventGroup = eventGroup,
                GameEventData = eventData
            });
        }

        public void SaveEventPool()
        {
            string eventContent = JsonConvert.SerializeObject(_eventMessage);

            File.WriteAllText(_currentEventFile, eventContent);
        }

        public EventEntryMessage GetEventPoolData()
        {
            // Returns the live message, whose batch list CreateNewEventBatch empties.
            return _eventMessage;
        }
    }
}
