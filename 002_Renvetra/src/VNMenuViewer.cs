/*
 * Shows the top menu on a top-screen tap or on the listener's no-tap event. It plays the tween
 * again once DeactivateTime has passed and no engine menu is open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class VNMenuViewer : MonoBehaviour
{

    public UnityAction OnHomeClicked = delegate { };
    public float DeactivateTime = 5f;

    public UIPlayTween TweenContainer;
    public UILabel BookTitle;

    private bool _isMenuOn;
    private Coroutine _disableCoroutine;

    #region Singleton Implementation

    private static VNMenuViewer _instance;

    public static VNMenuViewer Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        else
            Destroy(this);
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    #endregion

    void Start()
    {
        // TouchListener and the book's title must already exist when Start runs.
        TouchListener.Instance.OnTopScreenTap += ActivateMenu;
        TouchListener.Instance.OnNoTap += ActivateMenu;

        SetTitle(AssetsManager.Book.Title);
    }

    public void BackToHome()
    {
        OnHomeClicked();
    }

    public void ActivateMenu()
    {
        // Only the first call plays the tween. Calls while the menu is on just restart the hide
        // timer, so each tap gives another full DeactivateTime.
        if(!_isMenuOn)
        {
            TweenContainer.Play(true);
        }
        _isMenuOn = true;
        if (_disableCoroutine != null)
        {
            StopCoroutine(_disableCoroutine);
            _disableCoroutine = null;
        }
        _disableCoroutine = StartCoroutine(WaitingDeactivate());
    }

    IEnumerator WaitingDeactivate()
    {
        yield return new WaitForSeconds(DeactivateTime);
        // With the default of 5 s the menu stays at least 5 s, and longer while EngineUIManager
        // reports a menu open.
        yield return new WaitUntil(() => !EngineUIManager.Instance.IsMenuOpened());
        _isMenuOn = false;
        _disableCoroutine = null;
        TweenContainer.Play(true);
    }

    public void SetTitle(string title)
    {
        BookTitle.text = title;
    }
}
