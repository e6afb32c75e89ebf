/// <summary>
/// Parses daily and campaign login replies into static LoginData and LoginRepository state, which
/// other code reads and then clears through the Claim methods. In LoginData, HasShownBonus true
/// with ShownBonusDay -1 means no prize is pending, and a parse marks a prize pending only when the
/// reply names a login day. LoginRepository stores rewards as parallel arrays, where BonusType[i]
/// and Qty[i] describe the same reward. Each Claim method needs its matching Set method to have run
/// first, since the static LoginData fields start null.
/// </summary>
public class LoginData
{
    public bool HasShownBonus;
    public int ShownBonusDay = -1;
}

public static class LoginManager
{
    public static LoginData LoginData;
    public static LoginRepository Repo;

    public static LoginData CampaignLoginData;
    public static LoginRepository CampaignLoginRepo;

    public static void DailyLogin(UnityEngine.Events.UnityAction<Newtonsoft.Json.Linq.JObject> onSuccess, UnityEngine.Events.UnityAction<int, string> onFailed)
    {
        APIConnector.Instance.API.DailyLogin(StaticData.PLAYER_ID, onSuccess, onFailed);
    }
    
    public static void SetDaily(Newtonsoft.Json.Linq.JObject obj)
    {
        LoginData = new LoginData();
        LoginData.HasShownBonus = true;
        // Without day_login, the new LoginData stays marked as shown and no analytics are sent.
        // Without list_reward, Repo keeps its value from an earlier call.
        if (obj["day_login"] != null) {
            LoginData.HasShownBonus = false;
            LoginData.ShownBonusDay = (int)obj["day_login"];

            if (obj["list_reward"] != null) {
                var jArray = (Newtonsoft.Json.Linq.JArray)obj["list_reward"];
                Repo = new LoginRepository();
                Repo.BonusType = new int[jArray.Count];
                Repo.Qty = new int[jArray.Count];
                for (int i = 0; i < jArray.Count; ++i) {
                    Repo.BonusType[i] = (int)jArray[i]["type"];
                    Repo.Qty[i] = (int)jArray[i]["num"];
                }
            }

            MyAnalytics.SendDailyLogin(LoginData.ShownBonusDay);
            TopazAnalytics.SendDailyLogin(LoginData.ShownBonusDay);
        }
    }
    
    public static void ClaimLoginPrize()
    {
        // Resets to the no-prize state so the same bonus is not offered again.
        LoginData.HasShownBonus = true;
        LoginData.ShownBonusDay = -1;
    }

    public static void CampaignLogin(UnityEngine.Events.UnityAction<Newtonsoft.Json.Linq.JObject> onSuccess, UnityEngine.Events.UnityAction<int, string> onFailed)
    {
        APIConnector.Instance.API.CampaignLogin(StaticData.PLAYER_ID, onSuccess, onFailed);
    }

    public static void SetCampaignLogin(Newtonsoft.Json.Linq.JObject obj)
    {
        CampaignLoginData = new LoginData();
        CampaignLoginData.HasShownBonus = true;
        if (obj["List"] != null) {
            // Only the first campaign in List is read. An empty list, or a first entry without
            // day_login, returns early and leaves the campaign marked as shown.
            var jArray = (Newtonsoft.Json.Linq.JArray)obj["List"];

            if (jArray == null || jArray.Count == 0) {
                return;
            }

            if (jArray[0]["day_login"] == null) {
                return;
            }

            CampaignLoginData.HasShownBonus = false;
            CampaignLoginData.ShownBonusDay = (int)jArray[0]["day_login"];

            var rewardArray = (Newtonsoft.Json.Linq.JArray)jArray[0]["list_reward"];
            CampaignLoginRepo = new LoginRepository();
            CampaignLoginRepo.BonusType = new int[rewardArray.Count];
            CampaignLoginRepo.Qty = new int[rewardArray.Count];
            for (int i = 0; i < rewardArray.Count; ++i) {
                CampaignLoginRepo.BonusType[i] = (int)rewardArray[i]["type"];
                CampaignLoginRepo.Qty[i] = (int)rewardArray[i]["num"];
            }
        }
    }

    public static void ClaimCampaignPrize()
    {
        CampaignLoginData.HasShownBonus = true;
        CampaignLoginData.ShownBonusDay = -1;
    }
}

public class LoginRepository
{
    public int[] BonusType;
    public int[] Qty;

    public enum Bonuses
    {
        Gem, Energy
    }
}
