/*
 * Single-instance error dialog: other code sets its title and text, opens or closes it, and
 * chooses whether the back button or the restart button is offered.
 */
using UnityEngine;
using UnityEngine.Events;

public class ErrorViewer : MonoBehaviour {
    private static ErrorViewer _instance;

    public GameObject Container;
    public UILabel ErrorTitle;
    public UILabel ErrorText;
    public BoxCollider BackButton;
    public UIPlayTween ActivateTween;
    public GameObject RestartButton;

    public static ErrorViewer Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // The first instance becomes the shared one; a later one destroys only this component, not
        // its game object.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        // Clears the shared reference only if it points here, so destroying a duplicate leaves the
        // first registered.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void OnDisable()
    {
        // Disabling returns the dialog to the restart-button state, so an enabled back button does
        // not carry over.
        DisableBackButton();
    }

    public void SetError(string text, int errCode = 0)
    {
        // Code 2001 gets the maintenance title; every other code, including the default 0, shows
        // the generic one.
        if(errCode == 2001)
        {
            ErrorTitle.text = "Maintenance";
        }
        else
        {
            ErrorTitle.text = "ERROR";
        }
        ErrorText.text = text;
    }

    public void EnableBackButton()
    {
        BackButton.enabled = true;
        RestartButton.SetActive(false);
    }

    public void DisableBackButton()
    {
        BackButton.enabled = false;
        RestartButton.SetActive(true);
    }

    [ContextMenu("Open Error")]
    public void ActivateMenu()
    {
        if(!Container.activeSelf)
        {
            Container.SetActive(true);
            ActivateTween.Play(true);
        }
    }

    public void DeactivateMenu()
    {
        if (Container.activeSelf)
        {
            Container.SetActive(false);
        }
        if (BackButton != null && BackButton.enabled)
        {
            BackButton.enabled = false;
        }
    }

    /// <summary>
    /// The empty default makes a retry click with no assigned handler do nothing.
    /// </summary>
    public UnityAction OnRetryClicked = () => { };
    public void ClickRetry()
    {
        OnRetryClicked();
    }

    public void ClickRestart()
    {
        SceneLoader.Instance.GoToInitial();
    }
}
