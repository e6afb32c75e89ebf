/*
 * Shows a campaign login reward list built from pooled rows in a table, using LoginManager's
 * campaign repository and data. ShowCampaignLogin returns early once the campaign bonus has been
 * shown. Otherwise it opens with a tween, fetches rows, and marks each one as past, current or
 * future against ShownBonusDay. For the current day it places the hidden reward animation over
 * that row and chooses the gem or energy container by bonus type. ClickClaim reveals the animation
 * and claims the campaign prize.
 */
using UnityEngine;

public class EventLoginViewer : MonoBehaviour
{

    public QueueItem QueueItem;
    public UIPlayTween OpenTween;
    public ObjectPool Pool;
    public UITable Table;
    public GameObject BottomPadding;
    public GameObject RewardAnimation;
    public GameObject GemContainer;
    public GameObject EnergyContainer;

    public MenuBackListener BackListener;

    /// <summary>
    /// Rows from the pool, indexed by bonus day. The array can hold more slots than the current
    /// campaign has days.
    /// </summary>
    private DailyLoginItem[] _items;

    private static EventLoginViewer _instance;

    public static EventLoginViewer Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Only the first instance is kept; later ones remove this component.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void ShowCampaignLogin()
    {
        if (LoginManager.CampaignLoginData.HasShownBonus) { return; }

        OpenTween.Play(true);
        // Pooled rows are fetched on every call. The array is allocated again when a later
        // campaign is longer.
        SpawnObject(LoginManager.CampaignLoginRepo.BonusType.Length);
        for (int i = 0; i < _items.Length; i++)
        {
            if (i < LoginManager.CampaignLoginRepo.BonusType.Length)
            {
                _items[i].gameObject.SetActive(true);
                _items[i].SetGem(LoginManager.CampaignLoginRepo.Qty[i], LoginManager.CampaignLoginRepo.BonusType[i]);
                if (i < LoginManager.CampaignLoginData.ShownBonusDay - 1)
                {
                    _items[i].ViewPast();
                }
                else if (i == LoginManager.CampaignLoginData.ShownBonusDay - 1)
                {
                    // The animation waits over the current day's gem until ClickClaim turns it on.
                    RewardAnimation.transform.position = _items[i].GemContainer.transform.position;
                    RewardAnimation.SetActive(false);
                    // An energy bonus shows the energy container, and any other type shows the gem
                    // container.
                    if (LoginManager.CampaignLoginRepo.BonusType[i] == (int)LoginRepository.Bonuses.Energy)
                    {
                        EnergyContainer.SetActive(true);
                        GemContainer.SetActive(false);
                    }
                    else
                    {
                        EnergyContainer.SetActive(false);
                        GemContainer.SetActive(true);
                    }
                    _items[i].ViewCurrent();
                }
                else
                {
                    _items[i].ViewFuture();
                }

            }
            else
            {
                // Slots beyond this campaign's days, left over from a longer one, are hidden.
                _items[i].gameObject.SetActive(false);
            }
        }
        BackListener.OnClosed = QueueItem.OnFinish;
    }

    void SpawnObject(int count)
    {
        // The array only grows. When it is longer than count, the extra slots keep their earlier
        // rows.
        if (_items == null || _items.Length < count)
        {
            _items = new DailyLoginItem[count];
        }
        for (int i = 0; i < count; i++)
        {
            GameObject go = Pool.GetPooledObject();
            DailyLoginItem comp = go.GetComponent<DailyLoginItem>();
            // Pooled objects without a DailyLoginItem are skipped, and their slot is left as it
            // was.
            if (comp != null)
            {
                comp.gameObject.SetActive(true);
                _items[i] = comp;
            }
        }
        // Padding is moved after the new rows so it stays at the bottom of the table.
        BottomPadding.transform.SetAsLastSibling();
        Table.Reposition();
    }

    public void ClickClaim()
    {
        RewardAnimation.SetActive(true);
        LoginManager.ClaimCampaignPrize();
    }
}
