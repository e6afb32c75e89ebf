/*
 * Claims a voucher code through the API when the viewer reports a click, then shows the returned
 * rewards and updates the gem and energy displays. _isClaiming keeps a second claim from starting
 * while one is pending. _code is kept so that a failed claim can be retried from the error menu.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class VoucherUIListener : MonoBehaviour {

    public VoucherUIViewer Viewer;

    private string _code;
    private bool _isClaiming;

    private void Start() {
        Viewer.OnClaimClicked += ClaimVoucher;
    }

    private void ClaimVoucher(string code) {
        if (!_isClaiming) {
            _code = code;
            _isClaiming = true;
            APIConnector.Instance.API.ClaimVoucher(StaticData.PLAYER_ID, code, SuccessClaim, FailedClaim);
            Viewer.Loading.SetActive(true);
            // Back navigation stays off until the claim succeeds or fails.
            HomeUIViewer.Instance.IsBackEnabled = false;
        }
    }

    private void RetryClaim() {
        _isClaiming = true;
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();
        Viewer.Loading.SetActive(true);
        APIConnector.Instance.API.ClaimVoucher(StaticData.PLAYER_ID, _code, SuccessClaim, FailedClaim);
    }

    private void SuccessClaim(JObject obj) {
        _isClaiming = false;
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;

        var rewards = new VoucherRewardsList();
        rewards.Reward = new System.Collections.Generic.List<VoucherReward>();
        // Expects a reward array whose entries carry integer num and type fields; each entry
        // becomes one VoucherReward, in order.
        var reward = JArray.Parse(obj["reward"].ToString());
        for (int i = 0; i < reward.Count; i++) {
            var temp = new VoucherReward();
            temp.Num = (int)reward[i]["num"];
            temp.Type = (int)reward[i]["type"];
            rewards.Reward.Add(temp);
        }

        Viewer.ShowPopupReward();
        Viewer.SetReward(rewards);

        // Player gem and energy are updated from the same response before the displays and the
        // energy timer are refreshed.
        PlayerDataManager.UpdateGemEnergy(obj);
        GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
        EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
        EnergyViewer.Instance.CalculateTimer();
    }

    private void FailedClaim(int errCode, string msg) {
        _isClaiming = false;
        Viewer.Loading.SetActive(false);
        HomeUIViewer.Instance.IsBackEnabled = true;
        ErrorViewer.Instance.EnableBackButton();
        ErrorViewer.Instance.OnRetryClicked = RetryClaim;
        ErrorViewer.Instance.SetError(msg, errCode);
        ErrorViewer.Instance.ActivateMenu();
    }
}
