/*
 * Wraps an action-based JSON server API and a local asset folder for a Unity client. Each public
 * request method builds a fresh JObject, puts the operation name under "action" and adds its
 * parameters, then hands the object to RequestData or RequestDownload. Both of those stamp the
 * body in FinishingData with a timestamp and a checksum, switch the shared ConnectionManager
 * singleton to encrypted mode and send the body under one access type. Server replies reach the
 * caller only through the onSuccess and onFail callbacks. Downloads are saved under GameAssets in
 * the persistent data path, where small text files hold a per-book asset version and a home sync
 * value.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Generic;
using Renvetra.Managers;

namespace Renvetra.API
{
    /// <summary>
    /// Keeps no per-request state: the connection singleton, asset root and checksum prefix are
    /// fixed at construction, so one instance can serve any number of calls.
    /// </summary>
    public class APIConnectionGame
    {
        /// <summary>
        /// Reflects only Unity's view of the device's network state, so true does not mean the
        /// server will answer; none of the request methods here check it.
        /// </summary>
        public bool HasConnection { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

        /// <summary>
        /// Singleton captured once in the constructor and used by every request and download; its
        /// EncryptData flag lives on the singleton, not on each request.
        /// </summary>
        private ConnectionManager _www;

        /// <summary>
        /// Root for downloaded assets and for the version.txt and home.txt markers, set in the
        /// constructor to GameAssets under Application.persistentDataPath.
        /// </summary>
        private string _pathAsset = string.Empty;

        /// <summary>
        /// Passed as the first argument of every SendJobImmediate and DownloadAsset call made in
        /// this class.
        /// </summary>
        private const string _typeAccess = "vn_platform";

        /// <summary>
        /// First segment of every checksum string that Checksum builds, placed before the extras
        /// joined by underscores.
        /// </summary>
        private string _checksumPrefix = "CHECKSUM_PREFIX_PLACEHOLDER";

        public APIConnectionGame()
        {
            _www = ConnectionManager.Instance;
            _pathAsset = Path.Combine(Application.persistentDataPath, "GameAssets");
        }


        //Body Key
        private const string _actionKey = "action";
        private const string _authorIdKey = "author_id";
        /// <summary>
        /// Whether a body contains this key decides if FinishingData puts the stored u_sec_key into
        /// the checksum.
        /// </summary>
        private const string _playerIdKey = "player_id";
        private const string _bookIdKey = "book_id";
        private const string _chapIdKey = "chapter_id";
        private const string _dataKey = "data";

        //Response name
        public static string ResponseStatus = "status";
        /// <summary>
        /// Reply field names for callers that inspect the JObject handed to onSuccess; this class
        /// never reads them itself.
        /// </summary>
        public static string ResponseMessage = "message";









        /// <summary>
        /// Sends no player_id, so the checksum covers only the prefix and the timestamp.
        /// </summary>
        public void GetAllBook(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_all_book");
            RequestData(json, onSuccess, onFail);
        }

        public void GetBookById(string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_book");
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Unlike GetBookById, book_id carries a JSON array of ids here; an empty list sends [],
        /// and a null list throws at ToArray before anything is sent.
        /// </summary>
        public void GetBookByIdS(List<string> bookIds, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_books");
            json.Add(_bookIdKey, new JArray(bookIds.ToArray()));
            RequestData(json, onSuccess, onFail);
        }

        public void GetFeaturedBook(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_featured_book");
            RequestData(json, onSuccess, onFail);
        }

        public void GetFreshBook(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_fresh_book");
            RequestData(json, onSuccess, onFail);
        }

        public void GetListGenre(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "list_genre");
            RequestData(json, onSuccess, onFail);
        }

        public void GetListChapter(string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_all_chapter");
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Identifies the chapter by chapter_id alone; no book_id goes with it.
        /// </summary>
        public void GetChapter(string playerId, string chapterId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_chapter");
            json.Add(_chapIdKey, chapterId);
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The flag goes out as 1 or 0, whereas SaveState and DownloadAlbum send their flags as
        /// JSON booleans.
        /// </summary>
        public void SetBookmark(string playerId, string bookId, bool isBookmarked, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "set_bookmark");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            json.Add("is_bookmarked", isBookmarked ? 1 : 0);
            RequestData(json, onSuccess, onFail);
        }

        public void GetListBookmark(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_all_bookmark");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetBookmark(string playerId, string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_bookmark");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// jsonState is stored as a string value under data and is not parsed into nested JSON, so
        /// the server gets it exactly as the caller serialized it.
        /// </summary>
        public void SaveState(string playerId, string bookId, string jsonState, bool isEndChapter, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "save_state");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            json.Add(_dataKey, jsonState);
            json.Add("is_end_chap", isEndChapter);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Each list element becomes one string entry in the data array, in list order; an empty
        /// list sends an empty array.
        /// </summary>
        public void SaveBatchState(string playerId, List<string> jsonState, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "save_all_state");
            json.Add(_playerIdKey, playerId);
            json.Add(_dataKey, new JArray(jsonState));
            RequestData(json, onSuccess, onFail);
        }

        public void LoadState(string playerId, string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "load_state");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// ResetChapter and ResetBook send identical fields; only the action name tells them apart.
        /// </summary>
        public void ResetChapter(string playerId, string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "reset_state_chapter");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        public void ResetBook(string playerId, string bookId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "reset_state_book");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Uses the action play_book but carries chapter_id as well as book_id.
        /// </summary>
        public void PlayChapter(string playerId, string bookId, string chapterId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "play_book");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            json.Add(_chapIdKey, chapterId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The chosen option goes under its own choose_id key next to the book and chapter ids.
        /// </summary>
        public void BuyPremiumChoice(string playerId, string bookId, string chapterId, string chooseId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "buy_premium_choice");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            json.Add(_chapIdKey, chapterId);
            json.Add("choose_id", chooseId);
            RequestData(json, onSuccess, onFail);
        }

        public void RewardAfterRead(string playerId, string bookId, string chapterId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "reward_after_chapter");
            json.Add(_playerIdKey, playerId);
            json.Add(_bookIdKey, bookId);
            json.Add(_chapIdKey, chapterId);
            RequestData(json, onSuccess, onFail);
        }

        public void DailyLogin(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "daily_login");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void CampaignLogin(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "campaign_login");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetListQuest(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_quest");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void ClaimQuest(string playerId, string questId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "claim_quest");
            json.Add(_playerIdKey, playerId);
            json.Add("quest_id", questId);
            RequestData(json, onSuccess, onFail);
        }

        public void FollowFB(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "follow_fb");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void FollowIG(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "follow_ig");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Needs no player id, so u_sec_key never enters this request's checksum.
        /// </summary>
        public void GetGuestId(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "guest_id");
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The Facebook id, token and detail string are added as plain string fields; encryption of
        /// the whole body is left to ConnectionManager through the EncryptData flag set in
        /// RequestData.
        /// </summary>
        public void LoginFB(string playerId, string fbId, string fbToken, string detailFb, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "login_fb");
            json.Add(_playerIdKey, playerId);
            json.Add("fb_id", fbId);
            json.Add("fb_token", fbToken);
            json.Add("detail", detailFb);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The guest id is sent under player_id, so FinishingData includes the stored key in this
        /// request's checksum.
        /// </summary>
        [System.Obsolete("udah ga di pake")]
        public void RegisterPlayer(string guestId, string email, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "upgrade_guest");
            json.Add(_playerIdKey, guestId);
            json.Add("email", email);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The account being restored goes under player_id, and the current guest id goes
        /// separately under guest_id.
        /// </summary>
        [System.Obsolete("udah ga dipake")]
        public void RestorePlayer(string guestId, string playerId, string token, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "restore_player");
            json.Add(_playerIdKey, playerId);
            json.Add("token", token);
            json.Add("guest_id", guestId);
            RequestData(json, onSuccess, onFail);
        }

        public void PlayerData(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "user_data");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetEnergy(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_energy");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetGem(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_gem");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetFeaturedBanner(UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_featured");
            RequestData(json, onSuccess, onFail);
        }

        public void ClaimAds(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "claim_ads");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        public void GetListIAP(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "list_iaps");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Success and failure reports share the purchase_iap body built by JsonPurchase; a failure
        /// report differs only by its extra reason field.
        /// </summary>
        public void PurchaseIAP(string playerId, string productId, string receipt, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            var json = JsonPurchase(playerId, productId, receipt);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// reason is added after JsonPurchase returns and before RequestData appends checksum and
        /// timestamp; adding a key that either of them already sets would make JObject.Add throw.
        /// </summary>
        public void FailedPurchaseIAP(string playerId, string productId, string receipt, string failedReason, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            var json = JsonPurchase(playerId, productId, receipt);
            json.Add("reason", failedReason);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Expects receipt to be Unity IAP's unified receipt JSON. Only its Payload and
        /// TransactionID are forwarded, and a receipt that isn't valid JSON makes FromJson throw
        /// before any request is sent.
        /// </summary>
        private JObject JsonPurchase(string playerId, string productId, string receipt)
        {
            var json = new JObject();
            json.Add(_actionKey, "purchase_iap");
            json.Add(_playerIdKey, playerId);
            json.Add("iap_id", productId);
            // os is always sent as android, whatever platform runs the code.
            json.Add("os", "android");
            var receiptData = JsonUtility.FromJson<UnityEngine.Purchasing.UnifiedReceipt>(receipt);
            json.Add("receipt", receiptData.Payload);
            json.Add("transaction_id", receiptData.TransactionID);
            return json;
        }

        /// <summary>
        /// The token is sent under token_renvetra next to the current player id.
        /// </summary>
        public void LoginRenvetraId(string playerId, string renvetraToken, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "login_renvetra");
            json.Add(_playerIdKey, playerId);
            json.Add("token_renvetra", renvetraToken);
            RequestData(json, onSuccess, onFail);
        }

        public void GetNews(string playerId, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_news");
            json.Add(_playerIdKey, playerId);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// The voucher code is sent exactly as passed, with no trimming or case change.
        /// </summary>
        public void ClaimVoucher(string playerId, string voucherCode, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "claim_voucher");
            json.Add(_playerIdKey, playerId);
            json.Add("voucher", voucherCode);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Reads GameAssets/&lt;bookId&gt;/version.txt and parses its whole content as an int; a
        /// file holding "3", even with a trailing newline, yields 3 because int.Parse accepts
        /// surrounding whitespace. A missing file returns 0, the same result as a file holding 0,
        /// and non-numeric content throws FormatException.
        /// </summary>
        public int CheckVerAsset(string bookId)
        {
            var pathBook = Path.Combine(_pathAsset, bookId + "/version.txt");
            if (!File.Exists(pathBook))
                return 0;
            var read = new StreamReader(pathBook);
            var value = int.Parse(read.ReadToEnd());
            read.Close();
            return value;
        }

        /// <summary>
        /// from_ch and to_ch bound the chapter range; the reply comes back as JSON through
        /// onSuccess and no files are fetched.
        /// </summary>
        public void ReqBookAsset(string bookId, int fromChapter, int forChapter, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_asset_book");
            json.Add(_bookIdKey, bookId);
            json.Add("from_ch", fromChapter);
            json.Add("to_ch", forChapter);
            RequestData(json, onSuccess, onFail);
        }

        /// <summary>
        /// Skips FinishingData, so no checksum or timestamp is added and EncryptData keeps whatever
        /// value the last request set; the URL is fetched with the asset root as the destination.
        /// </summary>
        public void DownloadChapter(string url, UnityAction<float, string> onProgress, UnityAction onSuccess, UnityAction<int, string> onFail)
        {
            _www.DownloadAssetByUrl(url, _pathAsset, onProgress, onSuccess, onFail);
        }

        /// <summary>
        /// Same body as ReqBookAsset, but sent through RequestDownload, so the caller gets progress
        /// and completion callbacks instead of a JSON reply.
        /// </summary>
        [System.Obsolete("pake ReqBookAsset + DownloadChapter")]
        public void DownloadBookAsset(string bookId, int fromChapter, int forChapter, UnityAction<float, string> onProgress, UnityAction onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_asset_book");
            json.Add(_bookIdKey, bookId);
            json.Add("from_ch", fromChapter);
            json.Add("to_ch", forChapter);
            RequestDownload(json, onProgress, onSuccess, onFail);
        }

        /// <summary>
        /// The body carries only the action; the value stored in home.txt is not sent with it.
        /// </summary>
        public void DownloadHomeAsset(UnityAction<float, string> onProgress, UnityAction onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_home_asset");
            RequestDownload(json, onProgress, onSuccess, onFail);
        }

        /// <summary>
        /// Overwrites home.txt with the given text, creating the file if needed; StreamWriter
        /// throws if the GameAssets folder does not exist yet.
        /// </summary>
        private void WriteSyncHome(string timestamp)
        {
            var path = Path.Combine(_pathAsset, "home.txt");
            var file = new StreamWriter(path);
            file.Write(timestamp);
            file.Close();
        }

        /// <summary>
        /// Returns "0" when home.txt is missing, otherwise the file's raw content without trimming.
        /// </summary>
        private string CheckSyncHome()
        {
            var path = Path.Combine(_pathAsset, "home.txt");
            if (!File.Exists(path))
                return "0";
            var read = new StreamReader(path);
            var value = read.ReadToEnd();
            read.Close();
            return value;
        }

        /// <summary>
        /// withCG goes out as a JSON boolean under is_full_cg.
        /// </summary>
        public void DownloadAlbum(string bookId, bool withCG, UnityAction<float, string> onProgress, UnityAction onSuccess, UnityAction<int, string> onFail)
        {
            JObject json = new JObject();
            json.Add(_actionKey, "get_cg_thumb");
            json.Add(_bookIdKey, bookId);
            json.Add("is_full_cg", withCG);
            RequestDownload(json, onProgress, onSuccess, onFail);
        }

        /// <summary>
        /// Mutates the body in place, adding checksum and timestamp. The secret comes from
        /// PlayerPrefs key u_sec_key but is blanked when the body has no player_id, and because
        /// Checksum skips empty parts, a missing key and a blanked key produce the same text.
        /// Example: with timestamp 1234 and key abc the hashed text is prefix_1234_abc; without
        /// player_id it is prefix_1234.
        /// </summary>
        private void FinishingData(ref JObject json)
        {
            var key = PlayerPrefs.GetString("u_sec_key", string.Empty);
            if (json[_playerIdKey] == null)
                key = string.Empty;

            // One reading of Timestamp feeds both the checksum text and the timestamp field, so
            // the two always agree; reading it twice could cross a second boundary between them.
            long time = Timestamp;
            var checksum = Checksum(time.ToString(), key);
            json.Add("checksum", checksum);
            json.Add("timestamp", time);
        }

        /// <summary>
        /// FinishingData has to run before json.ToString, because serialization captures the body
        /// as it is at that moment. EncryptData is set on every call because the flag belongs to
        /// the shared singleton rather than to the request.
        /// </summary>
        private void RequestData(JObject json, UnityAction<JObject> onSuccess, UnityAction<int, string> onFail)
        {
            FinishingData(ref json);
            _www.EncryptData = true;
            _www.SendJobImmediate(_typeAccess, json.ToString(), onSuccess, onFail);
        }

        /// <summary>
        /// Prepares the body the same way as RequestData, but hands it to DownloadAsset with the
        /// asset root as the destination, reporting progress instead of returning JSON.
        /// </summary>
        private void RequestDownload(JObject json, UnityAction<float, string> onProgress, UnityAction onSuccess, UnityAction<int, string> onFail)
        {
            FinishingData(ref json);
            _www.EncryptData = true;
            _www.DownloadAsset(_typeAccess, json.ToString(), _pathAsset, onProgress, onSuccess, onFail);
        }

        /// <summary>
        /// Joins the prefix and each non-empty extra with underscores, then hashes the result with
        /// ConnectionManager.GetHash; extras ("1234", "") give prefix_1234. The order of the extras
        /// changes the text, and so the hash.
        /// </summary>
        private string Checksum(params string[] extra)
        {
            var text = _checksumPrefix;
            foreach (var x in extra)
            {
                if (string.IsNullOrEmpty(x))
                    continue;

                text += "_" + x;
            }
            return ConnectionManager.GetHash(text);
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, truncated toward zero by the int cast, so
        /// 90.7 seconds after the epoch reads as 90; static so it can be read without an instance.
        /// </summary>
        public static int Timestamp
        {
            get
            {
                System.TimeSpan time = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1));
                return ((int)time.TotalSeconds);
            }
        }
    }
}
