/*
 * Voucher page view. ClickClaim passes a non-empty code to OnClaimClicked. SetReward writes a
 * message for the first returned reward and lays out both tables again. ShowPopupReward plays the
 * popup tween.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

using PELROVIO;


public class VoucherUIViewer : MonoBehaviour
{
    public ObjectPool RewardPool;

    public GameObject Loading;

    public UIInput Input;
    public UILabel Reward;

    public UITable ParentTable;
    public UITable RewardTable;

    public UIPlayTween PopUpTween;

    /// <summary>
    /// Reward rows taken from RewardPool; the list is created on the first spawn.
    /// </summary>
    private List<VoucherItem> _items;

    /// <summary>
    /// Callback to validate voucher code
    /// </summary>
    public UnityEngine.Events.UnityAction<string> OnClaimClicked = delegate (string obj)
    {

    };

    public void ClickClaim()
    {
        if (!string.IsNullOrEmpty(Input.value))
            OnClaimClicked.Invoke(Input.value);
    }

    public void SetReward(VoucherRewardsList rewards)
    {
        if (rewards == null)
            return;

        // Only the first reward is written: type 0 is named Diamond(s) and any other type Key(s),
        // so 50 of type 0 fills the message with 50 and Diamond(s).
        string res = "Selamat kamu berhasil mendapatkan {0} {1}!";
        // An empty reward list leaves the previous label text in place, but the tables are still
        // repositioned.
        if (rewards != null && rewards.Reward != null && rewards.Reward.Count > 0)
        {
            if (rewards.Reward[0].Type == 0)
            {
                // Gem
                res = string.Format(res, rewards.Reward[0].Num, "Diamond(s)");
            }
            else
            {
                // Energy
                res = string.Format(res, rewards.Reward[0].Num, "Key(s)");
            }

            Reward.text = res;
        }

        RewardTable.Reposition();
        ParentTable.Reposition();
    }

    /// <summary>
    /// Takes count pooled objects and keeps those with a VoucherItem; they are neither activated
    /// nor filled here.
    /// </summary>
    private void SpawnReward(int count)
    {
        if (_items == null)
        {
            _items = new List<VoucherItem>();
        }

        for (int i = 0; i < count; i++)
        {
            var itm = RewardPool.GetPooledObject();
            var viewer = itm.GetComponent<VoucherItem>();

            if (viewer != null)
            {
                _items.Add(viewer);
            }
        }

        RewardTable.Reposition();
    }

    public void ShowPopupReward()
    {
        PopUpTween.Play(true);
    }
}
