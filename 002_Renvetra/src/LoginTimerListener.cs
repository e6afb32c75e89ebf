/*
 * Opens the re-login prompt when the login timer ends, holding it back while other home UI is
 * still queued.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;

public class LoginTimerListener : MonoBehaviour {

    private static LoginTimerListener _instance;
    public static LoginTimerListener Instance { get { return _instance; } }

    public QueueItem QueueItem;
    public ReloginOptViewer Viewer;

    /// <summary>
    /// Records the OnTimerEnd subscription, so OnDestroy removes it only when it was added.
    /// </summary>
    private bool _addDelegate;
    private bool _queueLogin;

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
            if (this._addDelegate)
            {
                if (LoginTimer.Instance != null)
                {
                    LoginTimer.Instance.OnTimerEnd -= OpenRelogin;
                }
                this._addDelegate = false;
            }
        }
    }

    void Start () {
        this.Viewer.OnLoginClicked += SceneLoader.Instance.GoToInitial;
        // Subscribes only if the timer still has time left.
        if (LoginTimer.Instance.GetTime() > 0)
        {
            this._addDelegate = true;
            LoginTimer.Instance.OnTimerEnd += OpenRelogin;
        }
    }
	
    /// <summary>
    /// Opens the prompt at once, without checking the UI queue.
    /// </summary>
    public void QueueLoginAttempt()
    {
        Viewer.OpenOpt();
    }

    /// <summary>
    /// With UI still queued, it subscribes to OnAllUIClosed to be called again. With the queue
    /// empty, it drops that subscription and opens the prompt. For example, a queue count of 2
    /// defers the prompt, and once all UI closes a count of 0 opens it.
    /// </summary>
    public void OpenRelogin()
    {
        if (HomeUIViewer.Instance.GetQueueCount() > 0)
        {
            _queueLogin = true;
            HomeUIViewer.Instance.OnAllUIClosed += OpenRelogin;
        }
        else {
            if (_queueLogin)
            {
                HomeUIViewer.Instance.OnAllUIClosed -= OpenRelogin;
                _queueLogin = false;
            }
            Viewer.OpenOpt();
        }
    }

}
