// Stand-in for the game server's actions (vn_platform/actionrequest.php): books, chapters,
// bookmarks and saved states, energy, gems, shop, quests, logins and rewards, answered from data/
// and the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace GameServer
{
    public partial class Server
    {
        private JObject Act(string action, JObject q, Player p, string baseUrl)
        {
            switch (action)
            {
                // Account actions (Accounts.cs)
                case "guest_id": return GuestId();
                case "login_renvetra": return LoginRenvetra(q, p);
                case "login_fb": return LoginFb(q, p);
                case "upgrade_guest": return UpgradeGuest(q, Need(p));
                case "restore_player": return RestorePlayer(q);

                // Catalogue
                case "get_all_book": return List(_books);
                case "get_fresh_book": return List(_config["FreshBooks"].Select(id => FindBook((string)id)).Where(b => b != null));
                case "get_books": return List(q["book_id"].Select(id => FindBook((string)id)).Where(b => b != null));
                case "get_book": return Book(q);
                case "get_featured": return new JObject { ["List"] = _featured };
                case "get_featured_book": return List(_featured.Where(f => (int)f["Type"] == 0).Select(f => FindBook((string)f["Link"])).Where(b => b != null));
                case "get_all_chapter": return new JObject { ["List"] = Book(q)["ChapterList"] };
                case "list_genre": return _genres;
                case "get_chapter": return Chapter((string)q["chapter_id"]);
                case "get_news": Need(p); return new JObject { ["List"] = new JArray(_news.Select(n => Links(n, baseUrl))) };
                case "get_home_asset": return new JObject { ["path"] = baseUrl + "assets/zip/home.zip" };
                case "get_asset_book": return AssetBook(q, baseUrl);
                case "get_cg_thumb": return new JObject { ["path"] = baseUrl + "assets/zip/" + Book(q)["Id"] + ((bool?)q["is_full_cg"] == true ? "_cg.zip" : "_album.zip") };

                // Player
                case "user_data": return UserData(Need(p));
                case "get_energy":
                case "get_gem": return Balances(Need(p));
                case "daily_login": return DailyLogin(Need(p));
                case "campaign_login": return CampaignLogin(Need(p));

                // Reading
                case "get_all_bookmark": return new JObject { ["List"] = new JArray(Need(p).Bookmarks.Values.Select(b => Bookmark(p, b))) };
                case "get_bookmark": return Need(p).Bookmarks.TryGetValue((string)Book(q)["Id"], out var bm) ? Bookmark(p, bm) : new JObject();
                case "set_bookmark": Mark(Need(p), Book(q))["IsBookmarked"] = (int)q["is_bookmarked"] == 1; return new JObject();
                case "load_state": return Need(p).States.TryGetValue((string)Book(q)["Id"], out var st) ? (JObject)st : new JObject();
                case "play_book": return PlayBook(q, Need(p));
                case "save_state": return SaveState(Need(p), Book(q), (string)q["data"], (bool)q["is_end_chap"]);
                case "save_all_state":
                    foreach (var s in q["data"])
                        SaveState(Need(p), FindBook((string)JObject.Parse((string)s)["BookId"]) ?? throw new GameError(7003, "No such book"), (string)s, false);
                    return new JObject();
                case "reset_state_chapter": return Reset(Need(p), Book(q), false);
                case "reset_state_book": return Reset(Need(p), Book(q), true);
                case "buy_premium_choice": return BuyChoice(q, Need(p));
                case "reward_after_chapter": return RewardAfter(q, Need(p));

                // Shop and rewards
                case "list_iaps": return new JObject { ["List"] = new JArray(_iaps.Select(i => Product((JObject)i, Need(p), baseUrl))) };
                case "purchase_iap": return Purchase(q, Need(p));
                case "claim_ads": return ClaimAds(Need(p));
                case "get_quest": return Quests(Need(p));
                case "claim_quest": return ClaimQuest(Need(p), (string)q["quest_id"]);
                case "claim_voucher": return ClaimVoucher(Need(p), (string)q["voucher"]);
                case "follow_fb": return Follow(Need(p), ref p.HasFollowFB, "FollowFB");
                case "follow_ig": return Follow(Need(p), ref p.HasFollowIG, "FollowIG");
            }
            throw new GameError(1010, "Unknown action " + action);
        }

        private static Player Need(Player p)
        {
            return p ?? throw new GameError(1007, "Unknown player");
        }

        private static JObject List(IEnumerable<JToken> items)
        {
            return new JObject { ["List"] = new JArray(items) };
        }

        private JObject Chapter(string id)
        {
            return id != null && _chapters.TryGetValue(id, out var ch) ? ch : throw new GameError(7004, "No such chapter");
        }

        /// <summary>Turns a relative ImageLink/IconLink/BannerLink of the data into an asset URL.</summary>
        private static JObject Links(JToken item, string baseUrl)
        {
            var copy = (JObject)item.DeepClone();
            foreach (var key in new[] { "ImageLink", "IconLink", "BannerLink" })
            {
                string link = (string)copy[key];
                if (!string.IsNullOrEmpty(link) && !link.Contains("://"))
                    copy[key] = baseUrl + "assets/" + link;
            }
            return copy;
        }

        #region Gems and energy

        private int MaxEnergy { get { return (int)_config["MaxEnergy"]; } }
        private int EnergySeconds { get { return (int)_config["EnergySeconds"]; } }

        private Player NewPlayer()
        {
            var p = new Player
            {
                Id = "u" + Guid.NewGuid().ToString("N").Substring(0, 23),
                Secret = Guid.NewGuid().ToString("N"),
                FreeGem = (int)_config["StartGem"],
                FreeEnergy = MaxEnergy,
                EnergyClock = UnixNow
            };
            _state.Players[p.Id] = p;
            return p;
        }

        private Player FindPlayer(string id)
        {
            return id != null && _state.Players.TryGetValue(id, out var p) ? p : null;
        }

        /// <summary>Free energy comes back one every EnergySeconds up to MaxEnergy.</summary>
        private void Recharge(Player p)
        {
            if (p.FreeEnergy < MaxEnergy)
            {
                long n = (UnixNow - p.EnergyClock) / EnergySeconds;
                p.FreeEnergy = (int)Math.Min(MaxEnergy, p.FreeEnergy + n);
                p.EnergyClock += n * EnergySeconds;
            }
            if (p.FreeEnergy >= MaxEnergy)
                p.EnergyClock = UnixNow;
        }

        private void SpendEnergy(Player p)
        {
            Recharge(p);
            if (p.FreeEnergy > 0)
                p.FreeEnergy--;
            else if (p.PaidEnergy > 0)
                p.PaidEnergy--;
            else
                throw new GameError(7005, "No energy");
        }

        /// <summary>Reward type 0 gem, 1 energy, 2 both; bought rewards count as paid.</summary>
        private static void Credit(Player p, int type, int num, bool paid = false)
        {
            if (type == 0 || type == 2)
            {
                if (paid) p.PaidGem += num; else p.FreeGem += num;
            }
            if (type == 1 || type == 2)
            {
                if (paid) p.PaidEnergy += num; else p.FreeEnergy += num;
            }
        }

        private static void Credit(Player p, JToken reward, bool paid = false)
        {
            Credit(p, (int)(reward["type"] ?? reward["Type"]), (int)(reward["num"] ?? reward["Num"]), paid);
        }

        /// <summary>Gems as Gem/FreeGem/PaidGem, energy as count/cooldown (seconds to the next free energy)/FreeEnergy/PaidEnergy.</summary>
        private JObject Balances(Player p)
        {
            Recharge(p);
            return new JObject
            {
                ["Gem"] = p.FreeGem + p.PaidGem, ["FreeGem"] = p.FreeGem, ["PaidGem"] = p.PaidGem,
                ["count"] = p.FreeEnergy + p.PaidEnergy, ["cooldown"] = Cooldown(p),
                ["FreeEnergy"] = p.FreeEnergy, ["PaidEnergy"] = p.PaidEnergy
            };
        }

        private int Cooldown(Player p)
        {
            return p.FreeEnergy >= MaxEnergy ? 0 : (int)(EnergySeconds - (UnixNow - p.EnergyClock));
        }

        private JObject UserData(Player p)
        {
            Recharge(p);
            ResetAds(p);
            return new JObject
            {
                ["Energy"] = p.FreeEnergy + p.PaidEnergy, ["Gem"] = p.FreeGem + p.PaidGem,
                ["FreeEnergy"] = p.FreeEnergy, ["PaidEnergy"] = p.PaidEnergy, ["FreeGem"] = p.FreeGem, ["PaidGem"] = p.PaidGem,
                ["CoolDown"] = Cooldown(p), ["HasFollowFB"] = p.HasFollowFB, ["HasFollowIG"] = p.HasFollowIG,
                ["HasBuyIAP"] = p.HasBuyIAP, ["ShowForceAds"] = !p.HasBuyIAP, ["TimeServer"] = Now,
                ["NextLogin"] = SecondsToMidnight, ["RewardedAdsProgress"] = p.AdsProgress, ["MaxRewardedAds"] = (int)_config["MaxAds"]
            };
        }

        #endregion

        #region Logins, ads, follows, vouchers

        /// <summary>Once a day: the next day of the cycle (day 1 again after a missed day), credited here.</summary>
        private JObject DailyLogin(Player p)
        {
            var r = new JObject();
            if (p.LoginDate == Today)
                return r;
            var rewards = (JArray)_config["DailyLogin"];
            p.LoginDay = p.LoginDate == Yesterday ? p.LoginDay % rewards.Count + 1 : 1;
            p.LoginDate = Today;
            Credit(p, rewards[p.LoginDay - 1]);
            QuestProgress(p, "login", null);
            r["day_login"] = p.LoginDay;
            r["list_reward"] = rewards;
            return r;
        }

        /// <summary>While the campaign runs: one more day per calendar day until its rewards run out.</summary>
        private JObject CampaignLogin(Player p)
        {
            var c = (JObject)_config["Campaign"];
            var rewards = (JArray)c["Rewards"];
            var list = new JArray();
            if (Now >= (DateTime)c["Start"] && Now < (DateTime)c["End"] && p.CampaignDate != Today && p.CampaignDay < rewards.Count)
            {
                p.CampaignDay++;
                p.CampaignDate = Today;
                Credit(p, rewards[p.CampaignDay - 1]);
                list.Add(new JObject { ["day_login"] = p.CampaignDay, ["list_reward"] = rewards });
            }
            return new JObject { ["List"] = list };
        }

        private void ResetAds(Player p)
        {
            if (p.AdsDate != Today)
            {
                p.AdsDate = Today;
                p.AdsProgress = 0;
            }
        }

        private JObject ClaimAds(Player p)
        {
            ResetAds(p);
            int max = (int)_config["MaxAds"];
            if (p.AdsProgress >= max)
                throw new GameError(7008, "No more ad rewards today");
            p.AdsProgress++;
            Credit(p, _config["AdsReward"]);
            var r = Balances(p);
            r["progress"] = p.AdsProgress;
            r["max"] = max;
            r["add"] = _config["AdsReward"];
            return r;
        }

        private JObject Follow(Player p, ref bool followed, string key)
        {
            if (followed)
                throw new GameError(7001, "Already followed");
            followed = true;
            Credit(p, _config[key]);
            var r = Balances(p);
            r["reward"] = _config[key];
            return r;
        }

        private JObject ClaimVoucher(Player p, string code)
        {
            var v = _vouchers.FirstOrDefault(x => string.Equals((string)x["Code"], code, StringComparison.OrdinalIgnoreCase));
            if (v == null)
                throw new GameError(8002, "Voucher code is invalid");
            code = (string)v["Code"];
            if (v["Expires"] != null && Now >= (DateTime)v["Expires"])
                throw new GameError(7002, "Voucher is already expired");
            if (p.Vouchers.Contains(code))
                throw new GameError(7001, "Voucher is already claimed");
            _state.VoucherUse.TryGetValue(code, out int used);
            if (v["Quota"] != null && used >= (int)v["Quota"])
                throw new GameError(7002, "Voucher quota is already runs out");
            _state.VoucherUse[code] = used + 1;
            p.Vouchers.Add(code);
            foreach (var reward in v["Reward"])
                Credit(p, reward);
            var r = Balances(p);
            r["reward"] = v["Reward"];
            return r;
        }

        #endregion

        #region Reading

        private JObject Mark(Player p, JObject book)
        {
            string id = (string)book["Id"];
            if (!p.Bookmarks.TryGetValue(id, out var bm))
                p.Bookmarks[id] = bm = new JObject { ["PlayerId"] = p.Id, ["BookId"] = id, ["IsBookmarked"] = false };
            return bm;
        }

        /// <summary>The stored bookmark, with the premium choices bought on the server as "chapterId_choiceId".</summary>
        private static JObject Bookmark(Player p, JObject bm)
        {
            var copy = (JObject)bm.DeepClone();
            var choices = new HashSet<string>((copy["PremiumChoices"] as JArray ?? new JArray()).Select(c => (string)c));
            string prefix = bm["BookId"] + "/";
            foreach (var owned in p.Owned.Where(o => o.StartsWith(prefix)))
                choices.Add(owned.Substring(prefix.Length).Replace('/', '_'));
            copy["PremiumChoices"] = new JArray(choices);
            return copy;
        }

        /// <summary>The chapter being read: the one paid for, else the bookmark's, else the first.</summary>
        private static string CurrentChapter(Player p, JObject book)
        {
            string id = (string)book["Id"];
            if (p.OpenChapter.TryGetValue(id, out var open))
                return open;
            if (p.Bookmarks.TryGetValue(id, out var bm) && !string.IsNullOrEmpty((string)bm["LastChapter"]))
                return (string)bm["LastChapter"];
            return ChapterIds(book)[0];
        }

        /// <summary>Starting a chapter costs one energy; resuming the chapter already paid for is free.</summary>
        private JObject PlayBook(JObject q, Player p)
        {
            var book = Book(q);
            string ch = (string)q["chapter_id"];
            if (!ChapterIds(book).Contains(ch))
                throw new GameError(7004, "No such chapter in this book");
            string id = (string)book["Id"];
            if (!p.OpenChapter.TryGetValue(id, out var open) || open != ch)
            {
                SpendEnergy(p);
                p.OpenChapter[id] = ch;
            }
            return Balances(p);
        }

        /// <summary>
        /// Stores the BookmarkData the app sends (its StateData apart; one sent without a state keeps the saved place).
        /// At the end of the open chapter, the first time: "add" gems, "addQuestion" for answered questions, "complete_quest" for quests it completes.
        /// </summary>
        private JObject SaveState(Player p, JObject book, string data, bool isEnd)
        {
            JObject bm;
            try { bm = JObject.Parse(data); }
            catch (Exception) { throw new GameError(1001, "State could not be read"); }
            string id = (string)book["Id"];
            if (bm["StateData"] is JObject state)
                p.States[id] = state;
            bm.Remove("StateData");
            bm["PlayerId"] = p.Id;
            bm["BookId"] = id;
            p.Bookmarks[id] = bm;
            var r = new JObject();
            if (!isEnd)
                return r;
            // Only the chapter opened by play_book or a reset can end; a repeated end save changes nothing.
            r["add"] = 0;
            if (!p.OpenChapter.TryGetValue(id, out var ended))
                return r;
            p.OpenChapter.Remove(id);
            if (p.Rewarded.Add(id + "/" + ended))
            {
                r["add"] = (int)_config["ChapterReward"];
                Credit(p, 0, (int)r["add"]);
            }
            if ((string)(bm["QuestionResult"] as JObject)?["ChapterId"] == ended && p.QuestionRewarded.Add(id + "/" + ended))
            {
                r["addQuestion"] = (int)_config["QuestionReward"];
                Credit(p, 0, (int)r["addQuestion"]);
            }
            var done = QuestProgress(p, "read", book);
            if (done.Count > 0)
                r["complete_quest"] = new JArray(done);
            return r;
        }

        /// <summary>A restart costs one energy. Chapter: its state and working variables go back to the chapter's start. Book: back to the first chapter.</summary>
        private JObject Reset(Player p, JObject book, bool wholeBook)
        {
            string id = (string)book["Id"];
            SpendEnergy(p);
            var bm = Mark(p, book);
            p.States.Remove(id);
            if (wholeBook)
            {
                foreach (var key in new[] { "Variables", "TempVar", "QuestionResult" })
                    bm.Remove(key);
                bm["LastChapter"] = ChapterIds(book)[0];
                bm["LatestChapterEnded"] = false;
                bm["IsUnlocked"] = false;
            }
            else if (bm["Variables"] != null)
                bm["TempVar"] = bm["Variables"].DeepClone();
            p.OpenChapter[id] = wholeBook ? ChapterIds(book)[0] : CurrentChapter(p, book);
            return Balances(p);
        }

        /// <summary>The chapter's end reward (the one an end save_state gives), once per chapter, for a chapter opened by play_book.</summary>
        private JObject RewardAfter(JObject q, Player p)
        {
            var book = Book(q);
            string id = (string)book["Id"], ch = (string)q["chapter_id"];
            if (!(p.OpenChapter.TryGetValue(id, out var open) && open == ch) && !p.Rewarded.Contains(id + "/" + ch))
                throw new GameError(7004, "Chapter was not read");
            int add = p.Rewarded.Add(id + "/" + ch) ? (int)_config["ChapterReward"] : 0;
            Credit(p, 0, add);
            var r = Balances(p);
            r["add"] = add;
            return r;
        }

        /// <summary>Charges the choice's PremiumPrice from the chapter, free gems first; a choice already bought is not charged again.</summary>
        private JObject BuyChoice(JObject q, Player p)
        {
            var book = Book(q);
            var ch = Chapter((string)q["chapter_id"]);
            string choiceId = (string)q["choose_id"];
            var choice = ch["TokenList"].FirstOrDefault(t => (string)t["ChoiceId"] == choiceId)
                ?? throw new GameError(7002, "No such choice");
            string key = book["Id"] + "/" + ch["Id"] + "/" + choiceId;
            int price = (int?)choice["PremiumPrice"] ?? -1;
            int useFree = 0, usePaid = 0;
            if (price > 0 && !p.Owned.Contains(key))
            {
                if (p.FreeGem + p.PaidGem <= 0)
                    throw new GameError(7006, "No gem");
                if (p.FreeGem + p.PaidGem < price)
                    throw new GameError(7007, "Not enough gem");
                useFree = Math.Min(price, p.FreeGem);
                usePaid = price - useFree;
                p.FreeGem -= useFree;
                p.PaidGem -= usePaid;
                p.Owned.Add(key);
            }
            var r = Balances(p);
            r["use_free"] = useFree;
            r["use_paid"] = usePaid;
            return r;
        }

        #endregion

        #region Quests

        private IEnumerable<JObject> AllQuests()
        {
            return _quests["Daily"].Concat(_quests["Event"]).Cast<JObject>();
        }

        /// <summary>Daily quests start again each day.</summary>
        private void ResetQuests(Player p)
        {
            if (p.QuestDate == Today)
                return;
            p.QuestDate = Today;
            foreach (var q in _quests["Daily"])
            {
                p.QuestProgress.Remove((string)q["Id"]);
                p.QuestClaimed.Remove((string)q["Id"]);
            }
        }

        private bool QuestActive(JObject q)
        {
            return q["End"] == null || Now < (DateTime)q["End"];
        }

        /// <summary>Counts one "login" or "read" for the matching quests; returns the ids that became complete.</summary>
        private List<string> QuestProgress(Player p, string goal, JObject book)
        {
            ResetQuests(p);
            var done = new List<string>();
            foreach (var q in AllQuests().Where(q => (string)q["Goal"] == goal && QuestActive(q)))
            {
                string id = (string)q["Id"], obj = (string)q["QFilter"]?["Obj"];
                int by = (int?)q["QFilter"]?["By"] ?? 0;
                bool match = by <= 0 || (book != null && obj != null && ((by == 1 && (string)book["Id"] == obj)
                    || (by == 2 && (string)book["AuthorId"] == obj) || (by == 3 && book["Genre"]?[obj] != null)));
                p.QuestProgress.TryGetValue(id, out int n);
                if (!match || n >= (int)q["QCount"])
                    continue;
                p.QuestProgress[id] = ++n;
                if (n == (int)q["QCount"])
                    done.Add(id);
            }
            return done;
        }

        private JObject Quests(Player p)
        {
            ResetQuests(p);
            JArray View(string kind)
            {
                var list = new JArray();
                foreach (JObject q in _quests[kind].Where(q => QuestActive((JObject)q)))
                {
                    var v = (JObject)q.DeepClone();
                    v.Remove("Goal");
                    v.Remove("End");
                    p.QuestProgress.TryGetValue((string)q["Id"], out int n);
                    v["Progress"] = n;
                    v["IsComplete"] = n >= (int)q["QCount"];
                    v["IsClaim"] = p.QuestClaimed.Contains((string)q["Id"]);
                    v["Timer"] = kind == "Daily" ? SecondsToMidnight : q["End"] == null ? -1 : (int)((DateTime)q["End"] - Now).TotalSeconds;
                    list.Add(v);
                }
                return list;
            }
            return new JObject { ["Daily"] = View("Daily"), ["Event"] = View("Event") };
        }

        private JObject ClaimQuest(Player p, string id)
        {
            ResetQuests(p);
            var q = AllQuests().FirstOrDefault(x => (string)x["Id"] == id);
            p.QuestProgress.TryGetValue(id ?? string.Empty, out int n);
            if (q == null || !QuestActive(q) || n < (int)q["QCount"] || !p.QuestClaimed.Add(id))
                throw new GameError(7008, "Quest cannot be claimed");
            Credit(p, q["Reward"]);
            return Balances(p);
        }

        #endregion

        #region Shop

        private static readonly int[] OneTimeTypes = { 2, 5, 6, 7, 8, 9 };

        private JObject Product(JObject item, Player p, string baseUrl)
        {
            var copy = Links(item, baseUrl);
            if (OneTimeTypes.Contains((int)item["Type"]) && p.Bought.Contains((string)item["CodeIAP"]))
                copy["IsAvailable"] = false;
            return copy;
        }

        /// <summary>
        /// Credits the catalogue's reward once per transaction id. The receipt is the store's payload,
        /// {"json":"{...orderId, packageName, productId...}","signature":"..."}; it is checked as the
        /// app checks it (CrossPlatformValidator with the Google Play key), and must name iap_id.
        /// A request with "reason" is a failed purchase report: recorded, nothing credited.
        /// </summary>
        private JObject Purchase(JObject q, Player p)
        {
            string code = (string)q["iap_id"], tx = (string)q["transaction_id"];
            var item = _iaps.FirstOrDefault(i => (string)i["CodeIAP"] == code) ?? throw new GameError(7002, "Unknown product");
            if (q["reason"] != null)
            {
                p.FailedPurchases.Add(new JObject { ["iap_id"] = code, ["transaction_id"] = tx, ["reason"] = q["reason"], ["receipt"] = q["receipt"] });
                return Balances(p);
            }
            if (!ReceiptValid((string)q["receipt"], code, tx))
                throw new GameError(7002, "Receipt refused");
            if (_state.Transactions.Add(tx))
            {
                foreach (var reward in item["Reward"])
                    Credit(p, reward, true);
                p.HasBuyIAP = true;
                p.Bought.Add(code);
            }
            return Balances(p);
        }

        private static bool ReceiptValid(string receipt, string code, string tx)
        {
            try
            {
                var purchase = JObject.Parse((string)JObject.Parse(receipt)["json"]);
                string unified = new JObject { ["Store"] = "GooglePlay", ["TransactionID"] = tx, ["Payload"] = receipt }.ToString();
                new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), (string)purchase["packageName"]).Validate(unified);
                return !string.IsNullOrEmpty(tx) && (string)purchase["productId"] == code;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
