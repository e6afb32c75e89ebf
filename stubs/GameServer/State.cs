// Stand-in for the servers' storage: the per-player and account state of the server stand-in,
// kept in memory and written as JSON to the state folder when one is given.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Player
    {
        public string Id, Secret, Email, FbId;
        public int FreeGem, PaidGem, FreeEnergy, PaidEnergy;
        /// <summary>Unix time the free-energy recharge counts from.</summary>
        public long EnergyClock;
        public bool HasFollowFB, HasFollowIG, HasBuyIAP;
        public int LoginDay, CampaignDay, AdsProgress;
        public string LoginDate, CampaignDate, AdsDate, QuestDate;
        /// <summary>BookmarkData per book, without StateData.</summary>
        public Dictionary<string, JObject> Bookmarks = new Dictionary<string, JObject>();
        /// <summary>VisnovStateData per book.</summary>
        public Dictionary<string, JToken> States = new Dictionary<string, JToken>();
        /// <summary>The chapter per book whose energy is paid and that has not ended yet.</summary>
        public Dictionary<string, string> OpenChapter = new Dictionary<string, string>();
        /// <summary>Premium choices bought, as "bookId/chapterId/choiceId".</summary>
        public HashSet<string> Owned = new HashSet<string>();
        /// <summary>Chapters ("bookId/chapterId") whose end reward and question reward were given.</summary>
        public HashSet<string> Rewarded = new HashSet<string>(), QuestionRewarded = new HashSet<string>();
        public Dictionary<string, int> QuestProgress = new Dictionary<string, int>();
        public HashSet<string> QuestClaimed = new HashSet<string>(), Vouchers = new HashSet<string>(), Bought = new HashSet<string>();
        /// <summary>Failed purchases the app reported (purchase_iap with a reason).</summary>
        public List<JObject> FailedPurchases = new List<JObject>();
    }

    /// <summary>An OpenID account; Player is the game player bound to it.</summary>
    public class Account
    {
        public string Sub, Username, Password, Email, Player, AccessToken, PrevToken, RefreshToken;
    }

    public class State
    {
        public Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public List<Account> Accounts = new List<Account>();
        public Dictionary<string, int> VoucherUse = new Dictionary<string, int>();
        /// <summary>Store transaction ids already credited.</summary>
        public HashSet<string> Transactions = new HashSet<string>();
    }
}
