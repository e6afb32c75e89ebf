/*
 * Reports reading events to the server's vn_analytic endpoint: book replay, premium choice
 * purchase, and chapter start, replay and finish. Each public method builds a JSON object with an
 * action name and the given ids. RequestData then hands it to the shared ConnectionManager with no
 * success or failure callbacks, so replies and errors are dropped.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Renvetra.Managers;
using Renvetra.Core.Managers;

namespace Renvetra.API
{
	public class AnalyticVN
	{
		/// <summary>
		/// Taken from ConnectionManager.Instance at construction, which attaches the manager
		/// component on first use.
		/// </summary>
		private ConnectionManager _www;

		private const string _typeAccess = "vn_analytic";

		private const string _actionKey = "action";
		private const string _authorIdKey = "author_id";
		private const string _playerIdKey = "player_id";
		private const string _bookIdKey = "book_id";
		private const string _chapIdKey = "chapter_id";
		private const string _dataKey = "data";
		
		public AnalyticVN()
		{
			_www = ConnectionManager.Instance;
		}

		/// <summary>
		/// Unlike the chapter events, the book-level events send no player_id field.
		/// </summary>
		public void OnReplayBook(string bookId)
		{
			JObject json = new JObject();
			json.Add(_actionKey,"replay_book");
			json.Add(_bookIdKey, bookId);
			
			RequestData(json);
		}

		public void BuyPremiumChoice( string bookId, string premiumChoice )
		{
			JObject json = new JObject();
			json.Add(_actionKey,"premium_choice");
			json.Add(_bookIdKey, bookId);
			json.Add("premium_id", premiumChoice);
			
			RequestData(json);
		}

		public void OnReadChapter( string playerId, string bookId, string chapterId )
		{
			JObject json = new JObject();
			json.Add(_actionKey,"start_chapter");
			json.Add(_playerIdKey, playerId);
			json.Add(_bookIdKey, bookId);
			json.Add(_chapIdKey, chapterId);
			
			RequestData(json);
		}

		public void OnReplayChapter( string playerId, string bookId, string chapterId )
		{
			JObject json = new JObject();
			json.Add(_actionKey,"replay_chapter");
			json.Add(_playerIdKey, playerId);
			json.Add(_bookIdKey, bookId);
			json.Add(_chapIdKey, chapterId);
			
			RequestData(json);
		}

		public void OnFinishChapter( string playerId, string bookId, string chapterId )
		{
			JObject json = new JObject();
			json.Add(_actionKey,"end_chapter");
			json.Add(_playerIdKey, playerId);
			json.Add(_bookIdKey, bookId);
			json.Add(_chapIdKey, chapterId);
			
			RequestData(json);
		}

		/// <summary>
		/// The request goes to the root URL plus vn_analytic/actionrequest.php. When EncryptData is
		/// set, the whole JSON travels encrypted in one data field.
		/// </summary>
		private void RequestData( JObject json )
		{
			_www.SendJobImmediate(_typeAccess,json.ToString());
		}

		
	}
}
