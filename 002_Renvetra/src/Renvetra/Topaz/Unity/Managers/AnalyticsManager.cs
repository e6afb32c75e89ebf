/*
 * Collects gameplay, purchase and session analytics in local files and uploads them in batches.
 * Init either validates a Gems ID and key with the server first, or skips straight to InitModules
 * when either is empty. Either way, InitModules sets _initialized, builds the EventPool,
 * SessionManager, CustomSessionManager and HTTP requests, queues a game_start event and sends the
 * first batch. The Send helpers and CreateNewCustomEvent overloads turn dictionaries into
 * EventData lists for the EventPool, and the purchase methods write each transaction as a JSON
 * file. SendDataToServer reads those files back into the shared _message lists and posts them, and
 * OnRequestCompleted deletes what was uploaded.
 */
using System;
using System.Collections.Generic;
using Renvetra.Topaz.Unity.Analytics.Helpers;
using Renvetra.Topaz.Unity.Analytics.Messages;
using Renvetra.Topaz.Unity.Utils;
using Renvetra.Topaz.Core.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Unity.Managers
{
    public static class AnalyticsManager
    {
        #region Event Enum

		/// <summary>
		/// Values callers may pass as the method argument of SendLogin and SendRegister; those
		/// methods accept any string and send it unchanged.
		/// </summary>
		public const string METHOD_EMAIL = "email";
		public const string METHOD_GOOGLE = "google";
		public const string METHOD_FACEBOOK = "facebook";

        #endregion

        #region Attributes

        /// <summary>
        /// These three are null until InitModules creates them, so anything reaching them before
        /// initialization finishes would fail; the early returns on _initialized prevent that in
        /// the methods here.
        /// </summary>
        internal static EventPool EventPool;
        internal static SessionManager SessionManager;
        internal static CustomSessionManager CustomSession;

        /// <summary>
        /// Set only in InitModules, at its very start, and never cleared; most entry points return
        /// early while it is false.
        /// </summary>
        private static bool _initialized = false;
        /// <summary>
        /// True only when the server accepted the Gems ID and key; SendDataToServer adds the Gems
        /// batch only then.
        /// </summary>
        private static bool _gemsInit = false;
        /// <summary>
        /// True from Init until the first send succeeds. While it is set, IterateFiles also uploads
        /// saved session files and OnRequestCompleted deletes them and creates the Analytic
        /// GameObject, so that happens only for the first send.
        /// </summary>
        private static bool _initProcess = false;
        /// <summary>
        /// Two separate requests: _httpRequest carries every batch upload and reports to
        /// OnRequestCompleted, while _validateGameKeyHttpRequest is used once by Init and reports
        /// to OnValidateCompleted.
        /// </summary>
        private static CredentialManager _credentialManager;
        private static HttpRequest _httpRequest;
        private static HttpRequest _validateGameKeyHttpRequest;

        /// <summary>
        /// Only its four lists are used; IterateFiles refills them on each send and the per-target
        /// batches reference them directly.
        /// </summary>
        private static BatchMessage _message;
        /// <summary>
        /// Paths of the transaction and custom session files read by the current send; cleared at
        /// the start of each SendDataToServer so OnRequestCompleted deletes only those.
        /// </summary>
        private static List<string> _sentFiles = new List<string>();

        /// <summary>
        /// Created once, after the first successful upload while _initProcess is set.
        /// </summary>
        private static AnalyticsManagerObject _monoAnalytic;

        /// <summary>
        /// Top-level payload serialized by SendDataToServer; its Message list is cleared and
        /// rebuilt with at most two batches on each send.
        /// </summary>
        public static AnalyticsMessage AnalyticsMessage;
        /// <summary>
        /// Invoked when initialization finishes: right away on the no-key path, or after the
        /// validation response whether or not validation succeeded.
        /// </summary>
        public static UnityEvent AfterInit = new UnityEvent();

        #endregion

        #region External Usable Functions

        /// <summary>
        /// Starts initialization; with a key, completion is asynchronous and happens in
        /// OnValidateCompleted.
        /// </summary>
        public static void Init(string analyticId, string clientKey, string renvetraID)
        {
            // Once InitModules has run, further calls do nothing.
            if (_initialized) return;
 
            // Set before any send so that the first batch also carries saved session files.
            _initProcess = true;

            // An empty ID or key means no Gems batch is ever sent; only the Topaz batch is built.
            if (string.IsNullOrEmpty(analyticId) || string.IsNullOrEmpty(clientKey))
            {
                Debug.LogWarning("Not Initialize Gems Analytics \nOnly Initialize Topaz analytics instead");
                // InitModules already performs the first send, so listeners on AfterInit run after
                // that send has started.
                InitModules();
                AfterInit.Invoke();
            }
            else
            {
                // RENVETRA_ID is overwritten only when a value is supplied; otherwise Settings
                // keeps whatever it held.
                if (string.IsNullOrEmpty(renvetraID))
                {
                    Debug.LogWarning("No Renvetra ID Detected, using only generated User ID instead");
                }
                else
                {
                    Settings.RENVETRA_ID = renvetraID;
                }

				Settings.ANALYTICS_ID = analyticId;
				Settings.ANALYTICS_ANALYTICS_KEY = clientKey;

                // Until the validation response arrives _initialized stays false, so events sent
                // in the meantime are dropped.
                _validateGameKeyHttpRequest = new HttpRequest();
                _validateGameKeyHttpRequest.OnRequestDone.AddListener(OnValidateCompleted);
                var message = new ValidateClientSecretKeyMessage()
                {
                    AnalyticID = analyticId,
                    ClientSecretKey = clientKey

                };
                _validateGameKeyHttpRequest.DoHttpPostRequest(Settings.SERVER_URL + ServerApiUrl.Instance.AnalyticsValidateAnalyticsKey, JsonConvert.SerializeObject(message));
            }
        }

        /// <summary>
        /// Returns false while the key validation request is still pending.
        /// </summary>
        public static bool IsInit()
        {
            return _initialized;
        }

        /// <summary>
        /// Called by InitModules after _initialized is set, so on that path the guard passes and
        /// game_start is queued before the first send.
        /// </summary>
        internal static void GameStarted()
		{
			if (!_initialized)
			{
				return;
			}

			AnalyticsManager.CreateNewCustomEvent ("game_start", "Gems");
		}

        internal static void SendForgotPass()
        {
            if (!_initialized)
            {
                return;
            }

            AnalyticsManager.CreateNewCustomEvent("forget_password", "Gems");
        }

		/// <summary>
		/// The method string is stored through ToString like every other event value.
		/// </summary>
		internal static void SendLogin(string method)
        {
            if (!_initialized)
            {
                return;
            }

            AnalyticsManager.CreateNewCustomEvent("login", "Gems", new Dictionary<string, object>()
                {   
                    {"method", method}
                });
        }

		internal static void SendRegister(string method)
        {
            if (!_initialized)
            {
                return;
            }

            AnalyticsManager.CreateNewCustomEvent("register", "Gems", new Dictionary<string, object>()
                {   
                    {"method", method}
                });
        }

        internal static void SendLogout()
        {
            if (!_initialized)
            {
                return;
            }
            AnalyticsManager.CreateNewCustomEvent("logout", "Gems");
		}

		/// <summary>
		/// The long value reaches the server as text, for example 250 becomes "250".
		/// </summary>
		internal static void SendCurrencyEarn(string name, long value)
		{
			if (!_initialized)
			{
				return;
			}
            AnalyticsManager.CreateNewCustomEvent("earn_currency", "Gems", new Dictionary<string, object>()
                {
                    {"currency_name", name},
                    {"currency_value", value}
                });
		}

		/// <summary>
		/// Records a regular purchase of one unit of item priced at value, then logs an event.
		/// </summary>
		internal static void SendCurrencySpend(string name, long value, string item)
		{
			if (!_initialized)
			{
				return;
			}
			// The long converts implicitly to decimal; for example ("coin", 50, "sword") writes a
			// transaction of 50 coin with sword quantity 1, then queues spend_currency.
			MakeRegularPurchase (name, value, new Dictionary<string,int> (){ { item,1 } });
			AnalyticsManager.CreateNewCustomEvent("spend_currency", "Gems", new Dictionary<string, object>()
                {
                    {"currency_name", name},
                    {"currency_value", value},
					{"item",item}
                });
		}

        internal static void SendAchievementView()
        {
            if (!_initialized)
            {
                return;
            }

			// Event names and keys are sent exactly as written here, so changing their spelling
			// changes the names in uploaded data.
			AnalyticsManager.CreateNewCustomEvent("view_achievment", "Gems");
        }

        internal static void SendAchievementViewDetail(string achievementId, string achievementName)
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("view_detail_achievment", "Gems", new Dictionary<string, object>()
                {   
                    {"achievment_id", achievementId}, {"achievment_name", achievementName}
                });
        }

        internal static void SendAchievementUnlock(string achievementId, string achievementName)
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("unlock_achievement", "Gems", new Dictionary<string, object>()
                { 
					{"achievment_id", achievementId}, {"achievment_name", achievementName}
                });
        }

        internal static void SendQuestView()
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("view_quest", "Gems");
        }

        internal static void SendQuestViewDetail(string questId, string questName)
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("view_detail_quest", "Gems", new Dictionary<string, object>()
                { 
					{"quest_id", questId}, {"quest_name", questName}
                });
        }

        internal static void SendQuestUnlock(string questId, string questName)
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("unlock_quest", "Gems", new Dictionary<string, object>()
                { 
                    {"quest_id", questId}, {"quest_name", questName} 
                });
        }

        internal static void SendLeaderboardView(string leaderboardId, string leaderboardName)
        {
            if (!_initialized)
            {
                return;
            }

			AnalyticsManager.CreateNewCustomEvent("unlock_leaderboard", "Gems", new Dictionary<string, object>()
                { 
                    {"leaderboard_id", leaderboardId},  {"leaderboard_name", leaderboardName} 
                });
        }

		internal static void SendSceneChange(string sceneName)
		{
			if (!_initialized)
			{
				return;
			}

			AnalyticsManager.CreateNewCustomEvent("scene_change", "Gems", new Dictionary<string, object>()
				{ 
					{"scene_name", sceneName}  
				});
		}

        /// <summary>
        /// Events about the Topaz UI use the "Topaz" group rather than "Gems".
        /// </summary>
        internal static void OpenTopazUI()
        {
            if (!_initialized)
            {
                return;
            }

            AnalyticsManager.CreateNewCustomEvent("open_topaz_ui", "Topaz");
        }

        internal static void CloseTopazUI()
        {
            if (!_initialized)
            {
                return;
            }

            AnalyticsManager.CreateNewCustomEvent("close_topaz_ui", "Topaz");
		}

		internal static void NavButtonPressed(string navPressed)
		{
			if (!_initialized)
			{
				return;
			}

			AnalyticsManager.CreateNewCustomEvent("topaz_navigation_pressed", "Topaz", new Dictionary<string, object>()
				{   
					{"navigation_name", navPressed}
				});
		}

		/// <summary>
		/// Each value becomes a string through ToString, in dictionary enumeration order; for
		/// example {"currency_value", 250L} yields Key "currency_value", Value "250". An empty
		/// dictionary yields an empty list and the event is still queued.
		/// </summary>
		internal static void CreateNewCustomEvent(string eventName, string eventGroup, Dictionary<string, object> eventData)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            var listEventData = new List<EventData>();

            foreach (KeyValuePair<string, object> data in eventData)
            {
                listEventData.Add(new EventData()
                {
                    Key = data.Key,
                    Value = data.Value.ToString()
                });
            }
            EventPool.InsertEventToPool(eventName, eventGroup, listEventData);
        }

        /// <summary>
        /// Same conversion as the overload above, with the group fixed to "default_group".
        /// </summary>
        internal static void CreateNewCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            var listEventData = new List<EventData>();

            foreach (KeyValuePair<string, object> data in eventData)
            {
                listEventData.Add(new EventData()
                {
                    Key = data.Key,
                    Value = data.Value.ToString()
                });
            }
            EventPool.InsertEventToPool(eventName, "default_group", listEventData);
		}

		/// <summary>
		/// Queues an event that carries no key/value data.
		/// </summary>
		internal static void CreateNewCustomEvent(string eventName, string eventGroup)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

			var listEventData = new List<EventData>();

			EventPool.InsertEventToPool(eventName, eventGroup, listEventData);

		}

        /// <summary>
        /// No data and the group fixed to "default_group".
        /// </summary>
        internal static void CreateNewCustomEvent(string eventName)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }
            var listEventData = new List<EventData>();

            EventPool.InsertEventToPool(eventName, "default_group", listEventData);
        }

        /// <summary>
        /// Regular means PaymentChannel is null; a null argument or a transaction with a channel
        /// only logs a message and writes nothing.
        /// </summary>
        public static void MakeRegularPurchase(UserPurchaseManager userPurchaseData)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            // GetTransactionData is called twice here, once for the check and once to take the
            // message.
            if (userPurchaseData != null && userPurchaseData.GetTransactionData().PaymentChannel == null)
            {
                var message = userPurchaseData.GetTransactionData();

                // File.WriteAllText throws when the directory is missing, so it is created first.
                if (!System.IO.Directory.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
                {
                    System.IO.Directory.CreateDirectory(Settings.DEFAULT_TRANSACTION_SAVE_PATH);
                }

                // The file name replaces {transactionid} in the template with a new GUID in "N"
                // format, 32 hex digits without hyphens; the file waits in this directory until
                // IterateFiles reads it on the next send.
                if (!System.IO.File.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N"))))
                {
                    System.IO.File.WriteAllText(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N")), JsonConvert.SerializeObject(message));
                }
            }
            else
            {
                Debug.Log("Error! User Purchase Data is not suitable for purchase method");
            }
        }

        /// <summary>
        /// Premium requires a non-null PaymentChannel; otherwise the call only logs a message.
        /// </summary>
        public static void MakePremiumPurchase(UserPurchaseManager userPurchaseData)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            if (userPurchaseData != null && userPurchaseData.GetTransactionData().PaymentChannel != null)
            {
                var message = userPurchaseData.GetTransactionData();

                if (!System.IO.Directory.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
                {
                    System.IO.Directory.CreateDirectory(Settings.DEFAULT_TRANSACTION_SAVE_PATH);
                }

                if (!System.IO.File.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N"))))
                {
                    System.IO.File.WriteAllText(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N")), JsonConvert.SerializeObject(message));
                }
            }
            else
            {
                Debug.Log("Error! User Purchase Data is not suitable for purchase method");
            }
        }

        /// <summary>
        /// Builds the transaction from scratch without a payment channel, adding each item with its
        /// count, for example {"sword", 2} adds two swords.
        /// </summary>
        public static void MakeRegularPurchase(string currencyCode, decimal transactionValue, Dictionary<string, int> itemPurchased)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            var data = new UserPurchaseManager(currencyCode, transactionValue);

            foreach (var item in itemPurchased)
            {
                data.AddItem(item.Key, item.Value);
            }

            var message = data.GetTransactionData();

            if (!System.IO.Directory.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
            {
                System.IO.Directory.CreateDirectory(Settings.DEFAULT_TRANSACTION_SAVE_PATH);
            }

            if (!System.IO.File.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N"))))
            {
                System.IO.File.WriteAllText(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N")), JsonConvert.SerializeObject(message));
            }
        }

        /// <summary>
        /// Same as the regular overload, but passes paymentChannel so the transaction is treated as
        /// premium.
        /// </summary>
        public static void MakePremiumPurchase(string currencyCode, decimal transactionValue, string paymentChannel, Dictionary<string, int> itemPurchased)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }

            var data = new UserPurchaseManager(currencyCode, transactionValue, paymentChannel);

            foreach (var item in itemPurchased)
            {
                data.AddItem(item.Key, item.Value);
            }

            var message = data.GetTransactionData();

            if (!System.IO.Directory.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
            {
                System.IO.Directory.CreateDirectory(Settings.DEFAULT_TRANSACTION_SAVE_PATH);
            }

            if (!System.IO.File.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N"))))
            {
                System.IO.File.WriteAllText(Settings.DEFAULT_TRANSACTION_SAVE_PATH + Settings.DEFAILT_TRANSACTION_SAVE_FILE.Replace("{transactionid}", Guid.NewGuid().ToString("N")), JsonConvert.SerializeObject(message));
            }
        }

        /// <summary>
        /// Session data values are converted with ToString in the same way as event data before
        /// being handed to CustomSession.
        /// </summary>
        internal static void StartNewCustomSession(Dictionary<string, object> sessionData)
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }
            
            var listEventData = new List<EventData>();
            
            foreach (KeyValuePair<string, object> data in sessionData)
            {
                listEventData.Add(new EventData()
                {
                    Key = data.Key,
                    Value = data.Value.ToString()
                });
            }
            
            CustomSession.StartCustomSession(listEventData);
        }
        
        /// <summary>
        /// Once no custom session is running, IterateFiles starts uploading the saved custom
        /// session files.
        /// </summary>
        internal static void StopCurrentCustomSession()
        {
            if (!_initialized)
            {
                Debug.LogError("Renvetra.Gems.Unity.AnalyticManager not initialized, please call Init. Ask Gems admin for id and key");
                return;
            }
            
            CustomSession.StopCurrentCustomSession();
        }

        /// <summary>
        /// Closes the current event batch, loads saved files into fresh _message lists and sends one
        /// batch per target: Gems only after a successful key validation, Topaz whenever
        /// initialized. Both batches share the same lists, so the same data is sent twice.
        /// </summary>
        internal static void SendDataToServer()
        {
            // The batch is closed before the lists are cleared and the directories read.
            EventPool.CreateNewEventBatch();
            // The batches from the previous send reference these same lists, so clearing them also
            // empties the old payload before it is rebuilt.
            AnalyticsMessage.Message.Clear();
            _message.EventMessage.Clear();
            _message.SessionMessage.Clear();
            _message.TransactionMessage.Clear();
            _message.CustomSessionMessage.Clear();
            _sentFiles.Clear();
            // Fills the _message lists from the saved transaction, session, event and custom
            // session directories.
            IterateFiles(Settings.PERSISTENT_PATH_FILE);

            if (_gemsInit)
            {
                var gemsMessage = new BatchMessage()
                {
                    AnalyticID = Settings.ANALYTICS_ID,
                    ClientSecretKey = Settings.ANALYTICS_ANALYTICS_KEY,
                    CustomSessionMessage = _message.CustomSessionMessage,
                    EventMessage = _message.EventMessage,
                    SessionMessage = _message.SessionMessage,
                    TransactionMessage = _message.TransactionMessage
                };

                AnalyticsMessage.Message.Add(gemsMessage);
            }

            if (_initialized)
            {
                // The Topaz batch uses the TOPAZ credentials from Settings, not the ID and key
                // given to Init.
                var topazMessage = new BatchMessage()
                {
                    AnalyticID = Settings.TOPAZ_ANALYTICS_ID,
                    ClientSecretKey = Settings.TOPAZ_ANALYTICS_KEY,
                    CustomSessionMessage = _message.CustomSessionMessage,
                    EventMessage = _message.EventMessage,
                    SessionMessage = _message.SessionMessage,
                    TransactionMessage = _message.TransactionMessage
                };

                AnalyticsMessage.Message.Add(topazMessage);
            }

            // Both batches go in one request; the response is handled in OnRequestCompleted.
            _httpRequest.DoHttpPostRequest(Settings.SERVER_URL + ServerApiUrl.Instance.AnalyticsSendMetricsMultipleBatch, JsonConvert.SerializeObject(AnalyticsMessage));
        }

        /// <summary>
        /// The value is stored as given, with no checks.
        /// </summary>
        internal static void ChangeAPIVersion(string version)
        {
            Settings.ANALYTICS_API_VERSION = version;
        }

        /// <summary>
        /// Accepted only if strictly above both file save intervals and within 5 to 60 inclusive;
        /// otherwise it is ignored without a message. For example, with both save intervals at 3,
        /// 10 is accepted while 3 and 61 are not.
        /// </summary>
        internal static void ChangeHttpSendTime(float sendInterval)
        {
            if (sendInterval > Settings.FILE_EVENT_SAVE_INTERVAL && sendInterval > Settings.FILE_SESSION_SAVE_INTERVAL && sendInterval >= 5 && sendInterval <= 60)
            {
                Settings.HTTP_SEND_INTERVAL = sendInterval;
            }
        }

        #endregion

        #region Internal Use Function

        /// <summary>
        /// Reads every JSON file in each directory and deserializes it into the matching list of
        /// _message.
        /// </summary>
        private static void IterateFiles(string filePath)
        {
            // Transaction files are recorded in _sentFiles so that only these are deleted after a
            // successful upload.
            foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
            {
                _message.TransactionMessage.Add(JsonConvert.DeserializeObject<TransactionMessage>(System.IO.File.ReadAllText(file)));
                _sentFiles.Add(file);
            }

            // Session files are read only during the init process and are not tracked; on the
            // first success OnRequestCompleted clears the whole session directory.
            if (_initProcess)
            {
                foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_SESSION_SAVE_PATH))
                {
                    _message.SessionMessage.Add(JsonConvert.DeserializeObject<SessionMessage>(System.IO.File.ReadAllText(file)));
                }
            }

            // Event files are not tracked either; on success OnRequestCompleted deletes every file
            // in this directory.
            foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_EVENT_FILE_PATH))
            {
                _message.EventMessage.Add(JsonConvert.DeserializeObject<EventEntryMessage>(System.IO.File.ReadAllText(file)));
            }

            // While a custom session is running, its files are left for a later send.
            if (!CustomSession.GetCustomSessionStatus())
            {
                foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_CUSTOM_SESSION_SAVE_PATH))
                {
                    _message.CustomSessionMessage.Add(JsonConvert.DeserializeObject<CustomSessionMessage>(System.IO.File.ReadAllText(file)));
                    _sentFiles.Add(file);
                }
            }
        }

        /// <summary>
        /// The order matters: the flag comes first so the guards in GameStarted and
        /// SendDataToServer pass, and every object SendDataToServer uses is built before it is
        /// called.
        /// </summary>
        private static void InitModules()
        {
            _initialized = true;

            EventPool = new EventPool();
            SessionManager = new SessionManager();
            _httpRequest = new HttpRequest();
            _credentialManager = new CredentialManager();

            // The listener is attached before the first send, so the first response is handled
            // too.
            _httpRequest.OnRequestDone.AddListener(OnRequestCompleted);
            CustomSession = new CustomSessionManager();

            _credentialManager.InitiateCredential();
            SessionManager.CreateNewSession();

            CustomSession.InitializeCustomSession();
            EventPool.InitEventPool();

            // Both payload containers must exist before SendDataToServer clears and fills them.
            AnalyticsMessage = new AnalyticsMessage()
            {
                Message = new List<BatchMessage>()
            };

            _message = new BatchMessage()
            {
                EventMessage = new List<EventEntryMessage>(),
                SessionMessage = new List<SessionMessage>(),
                TransactionMessage = new List<TransactionMessage>(),
                CustomSessionMessage = new List<CustomSessionMessage>()
            };

            // IterateFiles lists this directory, and Directory.GetFiles throws when it is missing.
            if (!System.IO.Directory.Exists(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
            {
                System.IO.Directory.CreateDirectory(Settings.DEFAULT_TRANSACTION_SAVE_PATH);
            }

            // game_start is queued and then immediately sent with the first batch.
            GameStarted();
            SendDataToServer();
        }

        /// <summary>
        /// Initialization continues even when validation fails; the Gems batch is simply never
        /// sent.
        /// </summary>
        private static void OnValidateCompleted()
        {
            if (_validateGameKeyHttpRequest.IsError)
            {
                Debug.LogError("Failed To Initialize Gems Analytics!\nAsk Gems admin for Id and Key and make sure you insert the correct one.\n");
            }
            else
            {
                Debug.Log("Gems Analytics Initiated Successfully!");
                _gemsInit = true;
            }

            InitModules();
            AfterInit.Invoke();
        }

        /// <summary>
        /// On success, deletes the uploaded event files, and the transaction and custom session
        /// files that this send read; those saved since stay for the next send.
        /// </summary>
        private static void OnRequestCompleted()
        {
            // Logs the raw server response whether or not the request failed.
            Debug.Log(_httpRequest.Output);
            if (!_httpRequest.IsError)
            {
                Debug.Log("Request Sent Successfuly");
                foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_EVENT_FILE_PATH))
                {
                    System.IO.File.Delete(file);
                }

                foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_TRANSACTION_SAVE_PATH))
                {
                    if (_sentFiles.Contains(file)) System.IO.File.Delete(file);
                }

                foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_CUSTOM_SESSION_SAVE_PATH))
                {
                    if (_sentFiles.Contains(file)) System.IO.File.Delete(file);
                }

                // Runs only on the first successful send, so the session files and the Analytic
                // object are handled once.
                if (_initProcess)
                {
                    foreach (string file in System.IO.Directory.GetFiles(Settings.DEFAULT_SESSION_SAVE_PATH))
                    {
                        System.IO.File.Delete(file);
                    }

                    _monoAnalytic = new GameObject("Analytic").AddComponent<AnalyticsManagerObject>();
                    _monoAnalytic.enabled = true;
                    // Cleared here so that later sends no longer read session files.
                    _initProcess = false;
                }
            }
            else
            {
                // On failure no file is deleted, so IterateFiles reads the same files again on the
                // next send.
                Debug.Log("Request Send Failed! Cause: \n" + _httpRequest.ErrorMessage);
            }
        }
        #endregion
    }
}
