/*
 * Drives the game's backend API and analytics from Unity editor context-menu entries, one entry
 * per call, using the inspector fields as arguments. Awake must run first: it creates the API and
 * analytics objects and loads the stored player id and secret key, and it requests a new guest id
 * when none is stored. Most entries pass the shared OnSuccess, OnSuccessGetList and OnFailed
 * callbacks, which only log the reply; the list calls expect a "List" array in the reply. Asset
 * downloads report through SetProgress into the progress bar and texts, and the next-chapter
 * download first asks for confirmation through a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Renvetra.API;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestConnectorGame : MonoBehaviour
{

    /// <summary>
    /// Created in Awake; every menu entry calls through it, so an entry run before Awake would find
    /// it null.
    /// </summary>
    private APIConnectionGame _api;
    private AnalyticVN _analytic;

    /// <summary>
    /// Loaded from the "u_id" preference and set from a guest-id reply or by changePlayer; most
    /// state, play and money calls send it as the player.
    /// </summary>
    public string PlayerId;

    [Space(10)]
    public string AuthorId;
    public string BookId;
    /// <summary>
    /// Read only by GetBookByIds.
    /// </summary>
    public string[] BookIds;
    public string ChapterId;

    [Space(10)]
    [Header("Player State Data")]
    public string StateJson;
    /// <summary>
    /// Sent together as one batch by SaveAllState, while SaveState sends only StateJson.
    /// </summary>
    public List<string> StateJsons;
    public bool IsBookmarked;
    public bool IsEndChap;

    [Space(10)]
    [Header("Popup Confirm Asset")]
    public GameObject PopupScreen;
    public Text PopupTxt;
    public Button YesButton;
    private string path_download;
    private string _popupFormat;

    [Space(10)]
    [Header("Buy Premium Choice")]
    public string ChoiceId;

    [Space(10)]
    [Header("Guest Id - Backup n Restore ID")]
    public string GuestId;
    public string SecretKey;
    public string EmailPlayer;
    public string RestorePlayerId;
    public string RestoreToken;

    [Space(10)]
    public Image ProgressBar;
    public Text ProgressText;
    public Text DescText;

    private void Awake()
    {
        Debug.Log("Init...");
        _api = new APIConnectionGame();
        _analytic = new AnalyticVN();

        // GetGuestID and changePlayer write both keys; the empty default marks a first run with no
        // stored identity.
        PlayerId = PlayerPrefs.GetString("u_id", string.Empty);
        SecretKey = PlayerPrefs.GetString("u_sec_key", string.Empty);
        GuestId = PlayerId;
        // GetGuestID only starts the request, so PlayerId and GuestId stay empty until its
        // callback runs, and any call made before then sends an empty id.
        if (string.IsNullOrEmpty(PlayerId))
        {
            GetGuestID();
        }
    }

    [ContextMenu("Check Connection")]
    void CheckConnection()
    {
        bool hashCon = _api.HasConnection;
        Debug.Log("Has Connection? " + hashCon);
    }

    [ContextMenu("Clear Local Data")]
    void ClearLocalData()
    {
        // Removes every preference, including the stored id and key, so the next Awake requests a
        // new guest id; the fields in memory keep their values.
        PlayerPrefs.DeleteAll();
    }

    //*********************************************** BOOK
    [ContextMenu("BOOK :: Get List Genre")]
    void GetListGenre()
    {
        _api.GetListGenre(OnSuccess, OnFailed);
    }

    [ContextMenu("BOOK :: Get All Book")]
    void GetAllBook()
    {
        _api.GetAllBook(OnSuccessGetList, OnFailed);
    }

    [ContextMenu("BOOK :: Get 1 Book By Id")]
    void GetBookById()
    {
        _api.GetBookById(this.BookId, OnSuccess, OnFailed);
    }

    [ContextMenu("BOOK :: Get Book By Ids")]
    void GetBookByIds()
    {
        // Copies the inspector array into the list type that the API call takes.
        List<string> bookIds = BookIds.ToList();
        _api.GetBookByIdS(bookIds, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("BOOK :: Get Featured Book")]
    void GetFeaturedBook()
    {
        _api.GetFeaturedBook(OnSuccessGetList, OnFailed);
    }

    [ContextMenu("BOOK :: Get Fresh Book")]
    void GetFreshBook()
    {
        _api.GetFreshBook(OnSuccessGetList, OnFailed);
    }

    [ContextMenu("STATE :: Set Bookmark")]
    void SetBookmark()
    {
        _api.SetBookmark(PlayerId, BookId, IsBookmarked, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Get List Bookmark")]
    void GetAllBookmark()
    {
        _api.GetListBookmark(PlayerId, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("STATE :: Get Bookmark")]
    void GetBookmark()
    {
        _api.GetBookmark(PlayerId, BookId, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Save State")]
    void SaveState()
    {
        _api.SaveState(PlayerId, BookId, StateJson, IsEndChap, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Batch Save State")]
    void SaveAllState()
    {
        _api.SaveBatchState(PlayerId, StateJsons, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Load State")]
    void LoadState()
    {
        _api.LoadState(PlayerId, BookId, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Reset Chapter")]
    void ResetChapter()
    {
        _api.ResetChapter(PlayerId, BookId, OnSuccess, OnFailed);
    }

    [ContextMenu("STATE :: Reset Book")]
    void ResetBook()
    {
        _api.ResetBook(PlayerId, BookId, OnSuccess, OnFailed);
    }

    [ContextMenu("CHAPTER :: Get List Chapter")]
    void GetListChapter()
    {
        _api.GetListChapter(BookId, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("CHAPTER :: Get Chapter")]
    void GetChapter()
    {
        _api.GetChapter(PlayerId, ChapterId, OnSuccess, OnFailed);
    }

    [ContextMenu("ASSET :: Cek Ver Asset")]
    void CheckVersionAsset()
    {
        // Reads the locally stored asset version for the book; GetAssetBook compares this same
        // value with the chapter count.
        int ver = _api.CheckVerAsset(BookId);
        Debug.Log("version asset : " + ver);
    }

    [ContextMenu("ASSET :: Get Asset (Next Chapter)")]
    void GetAssetBook()
    {
        _api.GetBookById(BookId, (JObject json) =>
        {
            // The book reply must hold a ChapterList array; its length is the chapter count
            // compared against the asset version.
            JArray chapList = (JArray)json["ChapterList"];
            int chapCount = chapList.Count;
            Debug.Log("total chapter : " + chapCount);

            int ver = _api.CheckVerAsset(BookId);
            Debug.Log("version asset : " + ver);
            // A version equal to or above the chapter count counts as up to date, so nothing is
            // requested. Example: with 5 chapters, version 5 stops here, while version 2 goes on
            // to request the range 2 to 3.
            if (ver >= chapCount)
            {
                Debug.Log("Asset udah yg paling baru");
                return;
            }
            // Reset before the request so SetProgress starts from an empty bar.
            ProgressBar.fillAmount = 0;
            ProgressText.text = "0%";
            // Asks only for the asset path and the required storage; the download itself waits for
            // the popup's Yes button.
            _api.ReqBookAsset(BookId, ver, ver + 1, (JObject jsonPath) =>
            {
                Debug.Log(jsonPath);
                string path = (string)jsonPath["path"];
                string needStr = (string)jsonPath["need_storage"];
                // PopupTxt.text holds the format string with {0}; it is kept on the first run, so a
                // later run formats the same text again.
                if (_popupFormat == null) _popupFormat = PopupTxt.text;
                PopupTxt.text = string.Format(_popupFormat, needStr);

                // Shows the confirmation with the needed storage filled into the text.
                PopupScreen.SetActive(true);
                // Clears handlers left by earlier requests; without this, one click would also
                // start a download for each earlier path.
                YesButton.onClick.RemoveAllListeners();
                YesButton.onClick.AddListener(() =>
                {
                    DownloadIt(path);
                });
            }, OnFailed);
        }, OnFailed);
    }

    /// <summary>
    /// Hides the popup, then downloads the confirmed path, reporting progress through SetProgress
    /// and logging when done.
    /// </summary>
    void DownloadIt(string path)
    {
        PopupScreen.SetActive(false);
        _api.DownloadChapter(path, SetProgress, () =>
        {
            Debug.Log("downloaded...");
        }, OnFailed);
    }

    /// <summary>
    /// Same version check as GetAssetBook, but it downloads the next chapter's asset at once, with
    /// no confirmation popup.
    /// </summary>
    void old_GetAssetBook()
    {
        _api.GetBookById(this.BookId, (JObject json) =>
        {
            JArray chapList = (JArray)json["ChapterList"];
            int chapCount = chapList.Count;
            Debug.Log("total chapter : " + chapCount);

            int ver = _api.CheckVerAsset(BookId);
            Debug.Log("version asset : " + ver);
            if (ver >= chapCount)
            {
                Debug.Log("Asset udah yg paling baru");
                return;
            }
            ProgressBar.fillAmount = 0;
            ProgressText.text = "0%";
            _api.DownloadBookAsset(BookId, ver, ver + 1, SetProgress, () =>
            {
                Debug.Log("downloaded...");
            }, OnFailed);
        }, OnFailed);
    }

    /// <summary>
    /// Resets the bar, then downloads the home assets with progress shown through SetProgress.
    /// </summary>
    [ContextMenu("ASSET :: Get Home Asset")]
    void GetHomeAsset()
    {
        ProgressBar.fillAmount = 0;
        ProgressText.text = "0%";
        _api.DownloadHomeAsset(SetProgress, () =>
        {
            Debug.Log("downloaded...");
        }, OnFailed);
    }

    [ContextMenu("ASSET :: Get Album Thumb")]
    void GetAlbumThumb()
    {
        ProgressBar.fillAmount = 0;
        ProgressText.text = "0%";
        // The false flag and the true flag in GetFullAlbum are the only difference between the two
        // album entries.
        _api.DownloadAlbum(this.BookId, false, SetProgress, () =>
        {
            Debug.Log("downloaded...");
        }, OnFailed);
    }

    [ContextMenu("ASSET :: Get Full Album (Thumb n CG)")]
    void GetFullAlbum()
    {
        ProgressBar.fillAmount = 0;
        ProgressText.text = "0%";
        _api.DownloadAlbum(this.BookId, true, SetProgress, () =>
        {
            Debug.Log("downloaded...");
        }, OnFailed);
    }

    /// <summary>
    /// Progress callback for all downloads: progress is a fraction from 0 to 1, shown as the bar
    /// fill and as a percentage rounded to two decimals with banker's rounding; for example 0.5
    /// shows "50%".
    /// </summary>
    void SetProgress(float progress, string desc)
    {
        ProgressBar.fillAmount = progress;
        ProgressText.text = Math.Round(progress * 100f, 2, MidpointRounding.ToEven) + "%";
        DescText.text = desc;
    }

    [ContextMenu("PLAY :: Daily Login")]
    void DailyLogin()
    {
        _api.DailyLogin(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAY :: Campaign Login")]
    void CampaignLogin()
    {
        _api.CampaignLogin(PlayerId, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("PLAY :: Play Book")]
    void PlayBook()
    {
        _api.PlayChapter(PlayerId, BookId, ChapterId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAY :: Buy Premium Choice")]
    void BuyPremiumChoice()
    {
        _api.BuyPremiumChoice(PlayerId, BookId, ChapterId, ChoiceId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAY :: Claim Reward Chapter")]
    void ClaimReward()
    {
        _api.RewardAfterRead(PlayerId, BookId, ChapterId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAY :: Get Quest-Event")]
    void GetQuest()
    {
        _api.GetListQuest(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAYER :: Get Guest ID")]
    void GetGuestID()
    {
        _api.GetGuestId((JObject json) =>
        {
            // Stores the returned id and key both in the fields and in preferences, so later runs
            // load them in Awake instead of requesting another guest.
            GuestId = (string)json["Id"];
            SecretKey = (string)json["secret_key"];
            PlayerId = GuestId;
            PlayerPrefs.SetString("u_id", GuestId);
            PlayerPrefs.SetString("u_sec_key", SecretKey);
        }, OnFailed);
    }

    [ContextMenu("PLAYER :: Bind Email to Guest Id")]
    void BindEmailPlayer()
    {
        // Sends GuestId rather than PlayerId; after a guest request or changePlayer the two are
        // equal.
        _api.RegisterPlayer(GuestId, EmailPlayer, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAYER :: Restore Player Id")]
    void RestorePlayer()
    {
        // Sends the current GuestId together with the id and token to restore from, all taken from
        // the inspector fields.
        _api.RestorePlayer(GuestId, RestorePlayerId, RestoreToken, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAYER :: Common Data")]
    void GetPlayerData()
    {
        _api.PlayerData(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAYER :: Get Energy")]
    void GetEnergy()
    {
        _api.GetEnergy(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("PLAYER :: Get Gem")]
    void GetGem()
    {
        _api.GetGem(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("GEMS :: Get News List")]
    void GetNews()
    {
        _api.GetNews(PlayerId, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("OTHERS :: Change Player")]
    void changePlayer()
    {
        // Makes the inspector's GuestId and SecretKey the active identity, both in memory and in
        // the stored preferences, so it survives the next Awake.
        PlayerId = GuestId;
        PlayerPrefs.SetString("u_id", GuestId);
        PlayerPrefs.SetString("u_sec_key", SecretKey);
    }

    [ContextMenu("OTHERS :: Get featured banner data")]
    void getFeaturedBanner()
    {
        _api.GetFeaturedBanner(OnSuccessGetList, OnFailed);
    }

    [ContextMenu("MONEY :: Claim ADS")]
    void claimAds()
    {
        _api.ClaimAds(PlayerId, OnSuccess, OnFailed);
    }

    [ContextMenu("MONEY :: Get List IAPs")]
    void getListIap()
    {
        _api.GetListIAP(PlayerId, OnSuccessGetList, OnFailed);
    }

    [ContextMenu("MONEY :: Purchase IAP")]
    void purchaseIap()
    {
        _api.GetListIAP(PlayerId, (JObject json) =>
        {
            // Uses the code of the first item in the reply's List; an empty list makes list[0]
            // throw before any purchase is sent.
            JArray list = (JArray)json["List"];
            JObject first = (JObject) list[0];
            string codeIap = (string)first.GetValue("CodeIAP");
            Debug.Log(codeIap);

            // Fixed receipt text sent with the selected code; it stays the same whichever item was
            // listed first.
            string dataRebuild = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.3321-5576-4191-551555\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"GPA.3321-5576-4191-551555\\\\\\\",\\\\\\\"packageName\\\\\\\":\\\\\\\"com.agatestudio.ciayostories\\\\\\\",\\\\\\\"productID\\\\\\\":\\\\\\\"com.agatestudio.ciayostories.dia001\\\\\\\",\\\\\\\"purchaseTime\\\\\\\":1548143556169,\\\\\\\"purchaseState\\\\\\\":0,\\\\\\\"developerPayload\\\\\\\":\\\\\\\"{\\\\\\\\\\\\\\\"developerPayload\\\\\\\\\\\\\\\":\\\\\\\\\\\\\\\"\\\\\\\\\\\\\\\",\\\\\\\\\\\\\\\"is_free_trial\\\\\\\\\\\\\\\":false,\\\\\\\\\\\\\\\"has_introductory_price_trial\\\\\\\\\\\\\\\":false,\\\\\\\\\\\\\\\"is_updated\\\\\\\\\\\\\\\":false}\\\\\\\",\\\\\\\"purchaseToken\\\\\\\":\\\\\\\"PURCHASE_TOKEN_PLACEHOLDER\\\\\\\"}\\\",\\\"signature\\\":\\\"SIGNATURE_PLACEHOLDER\\\",\\\"skuDetails\\\":\\\"{\\\\\\\"productId\\\\\\\":\\\\\\\"com.agatestudio.ciayostories.dia001\\\\\\\",\\\\\\\"type\\\\\\\":\\\\\\\"inapp\\\\\\\",\\\\\\\"price\\\\\\\":\\\\\\\"IDR 27,000.00\\\\\\\",\\\\\\\"title\\\\\\\":\\\\\\\"20 DIamonds (PELRIVIO Stories)\\\\\\\",\\\\\\\"description\\\\\\\":\\\\\\\"20 Diamonds\\\\\\\"}\\\",\\\"isPurchaseHistorySupported\\\":true}\"}";
            _api.PurchaseIAP(this.PlayerId, codeIap, dataRebuild, OnSuccess, OnFailed);

        }, OnFailed);
    }

    //********************************* ANALYTIC
    [ContextMenu("Analytic :: Read Chapter")]
    void onReadChapter()
    {
        // The analytic entries send fixed book and chapter ids, not the inspector's BookId or
        // ChapterId.
        _analytic.OnReadChapter(this.PlayerId, "book9885654445562524", "chapter6524747895532465");
    }

    [ContextMenu("Analytic :: Finish Chapter")]
    void onFinishChapter()
    {
        _analytic.OnFinishChapter(this.PlayerId, "book9885654445562524", "chapter6524747895532465");
    }

    [ContextMenu("Analytic :: Replay Chapter")]
    void onReplayChapter()
    {
        _analytic.OnReadChapter(this.PlayerId, "book9885654445562524", "chapter6524747895532465");
    }

    [ContextMenu("Analytic :: Replay Book")]
    void onReplayBook()
    {
        _analytic.OnReplayBook("book9885654445562524");
    }

    [ContextMenu("Analytic :: Purchase Premium")]
    void onPurchase()
    {
        _analytic.BuyPremiumChoice("book9885654445562524", "choice478854523365456656");
    }

    [ContextMenu("Test Progress")]
    void TestPlayProgress()
    {
        ProgressBar.fillAmount = 0;
        ProgressText.text = "0%";
        StartCoroutine(PlayProgress());
    }

    /// <summary>
    /// Test animation with no download: each frame adds that frame's delta time to the fill and
    /// logs it, so the bar fills in about one second, and the loop stops once the fill reaches 1.
    /// </summary>
    IEnumerator PlayProgress()
    {
        yield return new WaitForEndOfFrame();
        while (ProgressBar.fillAmount < 1)
        {
            Debug.Log(ProgressBar.fillAmount);
            ProgressBar.fillAmount += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    #region CALLBACK_API

    /// <summary>
    /// Shared success callback; it logs the whole reply.
    /// </summary>
    void OnSuccess(JObject json)
    {
        Debug.Log("DATA :: " + json.ToString());
    }

    /// <summary>
    /// Used by the list calls; it expects a "List" array in the reply and logs the array and its
    /// count.
    /// </summary>
    void OnSuccessGetList(JObject json)
    {
        JArray list = (JArray)json["List"];
        Debug.Log("DATA :: " + json["List"]);
        Debug.Log("count data = " + list.Count);
    }

    /// <summary>
    /// Logs only the message; the error code is not used.
    /// </summary>
    void OnFailed(int errCode, string errMsg)
    {
        Debug.Log(errMsg);
    }

    #endregion

    private System.Random random = new System.Random();
    /// <summary>
    /// Builds a string of the given length, drawing each character independently from the 36
    /// uppercase letters and digits with the shared Random; a length of 0 gives an empty string.
    /// </summary>
    string random_string(int length)
    {
        return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
          .Select(s => s[random.Next(s.Length)]).ToArray());
    }
}
