/*
 * Displays the player's energy and the countdown until it refills, driven by PlayerDataManager.
 * Update ticks _timeLeft down each frame and reloads energy from the server when it reaches zero;
 * resuming the app also reloads it. A successful load updates PlayerDataManager, shows the new
 * energy and restarts the countdown from CoolDown. ReduceView and AddView change only the
 * displayed number, and SetEnergy resets it to the real value.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class EnergyViewer : MonoBehaviour {

    public UILabel EnergyLabel;
    public UILabel TimerLabel;

    private static EnergyViewer _instance;
    /// <summary>
    /// _energy is the last confirmed value, and _energyView is what the label shows after
    /// ReduceView or AddView.
    /// </summary>
    private int _energy, _energyView;

    private float _timeLeft;
    private bool _hasInit;

    public static EnergyViewer Instance
    {
        get { return _instance; }
    }

    public int Energy
    {
        get { return _energy; }
    }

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
            // When this instance goes away with time still left, a local notification is scheduled
            // for the moment the cooldown ends.
            if (_timeLeft > 0)
            {
                NotifManager.SetNotif(0, _timeLeft, "Key Fully Charged", "Cerita menarik lainnya menunggumu!");
            }
        }
    }

    void Start () {
	
	}
	
	void Update () {
        if (_timeLeft > 0)
        {
            _timeLeft -= Time.deltaTime;
            SetTimer((int)_timeLeft);
            // The reload runs once, on the frame the countdown crosses zero, because the outer
            // check fails after that.
            if (_timeLeft <= 0)
            {
                PlayerDataManager.LoadEnergy(SuccessLoadEnergy, FailedLoadEnergy);
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Energy is reloaded only when the app resumes, not when it pauses.
        if (!pause)
        {
            PlayerDataManager.LoadEnergy(SuccessLoadEnergy, FailedLoadEnergy);
        }
    }

    void SuccessLoadEnergy(JObject result)
    {
        PlayerDataManager.UpdateEnergy(result);
        SetEnergy(PlayerDataManager.Data.Energy);
        CalculateTimer();
        _hasInit = true;
    }

    void FailedLoadEnergy(int errCode, string errMessage)
    {
        // A failed load is only logged, and the countdown stays at zero until the next resume
        // triggers another load.
        Debug.Log(errCode + " " + errMessage);
    }

    public void AddEnergy()
    {
        SetEnergy(PlayerDataManager.Data.Energy);
    }

    /// <summary>
    /// The countdown only restarts when CoolDown is positive. Otherwise it stops and the timer label
    /// is cleared.
    /// </summary>
    public void CalculateTimer() {
        if (PlayerDataManager.Data.CoolDown > 0) {
            _timeLeft = PlayerDataManager.Data.CoolDown;
            SetTimer((int)_timeLeft);
        }
        else {
            _timeLeft = 0;
            SetTimer(0);
        }
    }
    
    public void SetEnergy(int energy) {
        _energy = energy;
        _energyView = energy;
        EnergyLabel.text = string.Format("{0}/{1}", energy, Constant.MAX_ENERGY);
    }
     
    public void SetTimer(int seconds) {
        // Zero or negative seconds clear the label instead of showing a time.
        if (seconds <= 0)
        {
            TimerLabel.text = string.Empty;
            return;
        }
        TimerLabel.text = StaticData.ConverToHHMMSS(seconds);
    }

    public void ReduceView(int amount) {
        _energyView -= amount;
        EnergyLabel.text = string.Format("{0}/{1}", _energyView, Constant.MAX_ENERGY);
    }

    public void AddView(int amount)
    {
        _energyView += amount;
        EnergyLabel.text = string.Format("{0}/{1}", _energyView, Constant.MAX_ENERGY);
    }
}
