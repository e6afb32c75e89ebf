/*
 * Shows the daily login reward strip, with one row per bonus day from LoginManager.Repo, and hands
 * the claim back to LoginManager. ShowDailyLogin does nothing once the bonus has been shown.
 * Otherwise it marks each row as past, current or future against ShownBonusDay, copies the current
 * day into CurrentItem, and makes closing the popup finish its queue item. ClickClaim starts the
 * reward animation and claims the prize.
 */
using UnityEngine;

public class DailyLoginViewer : MonoBehaviour {

    public QueueItem QueueItem;
    public UILabel LoginDays;
    public GameObject Container;
    public DailyLoginItem[] Items;
    public DailyLoginItem CurrentItem;
    public GameObject RewardAnimation;
    public GameObject GemContainer, EnergyContainer;

    public MenuBackListener BackListener;

    private static DailyLoginViewer _instance;

    public static DailyLoginViewer Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance becomes Instance; a later one destroys only this component, not its
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else {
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

    public void ShowDailyLogin() {
        if (LoginManager.LoginData.HasShownBonus) { return; }

        Container.SetActive(true);
        LoginDays.text = LoginManager.LoginData.ShownBonusDay + string.Empty;
        for (int i=0; i<Items.Length; i++) {
            if (i < LoginManager.Repo.BonusType.Length)
            {
                Items[i].gameObject.SetActive(true);
                Items[i].SetGem(LoginManager.Repo.Qty[i], LoginManager.Repo.BonusType[i]);
                // ShownBonusDay counts from 1: on day 3, indices 0 and 1 are past, 2 is current
                // and 3 onward are future.
                if (i < LoginManager.LoginData.ShownBonusDay - 1)
                {
                    Items[i].ViewPast();
                }
                else if (i == LoginManager.LoginData.ShownBonusDay - 1)
                {
                    CurrentItem.SetGem(LoginManager.Repo.Qty[i], LoginManager.Repo.BonusType[i]);
                    CurrentItem.ViewCurrent();
                    Items[i].SetGem(LoginManager.Repo.Qty[i], LoginManager.Repo.BonusType[i]);
                    Items[i].ViewCurrent();
                }
                else {
                    Items[i].ViewFuture();
                }

            }
            else {
                // Rows past the end of the repository's bonus list stay hidden.
                Items[i].gameObject.SetActive(false);
            }
        }
        // Closing with back completes this popup's queue item.
        BackListener.OnClosed = QueueItem.OnFinish;
    }

    public void ClickClaim() {
        RewardAnimation.SetActive(true);
        LoginManager.ClaimLoginPrize();
    }

    /// <summary>
    /// Editor menu action that clears the stored daily login record under the "d_login" key.
    /// </summary>
    [ContextMenu("Delete daily login data")]
    public void DeleteLoginData() {
        LocalStorageRepository.SetString("d_login", string.Empty);
    }
}
