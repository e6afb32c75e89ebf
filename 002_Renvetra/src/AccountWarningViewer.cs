/*
 * Turns clicks on the account warning screen into replaceable UnityAction fields, and shows or
 * hides its container and loading overlay. Each action starts as an empty lambda, so a button
 * pressed before a handler is assigned does nothing instead of throwing.
 */
using UnityEngine;
using UnityEngine.Events;

public class AccountWarningViewer : MonoBehaviour {
    public UnityAction OnRetrieveClicked = () => { };
    public UnityAction OnBindClicked = () => { };
    public UnityAction<bool> OnSkipClicked = (a) => { };
    public UnityAction OnLoginClicked = () => { };
    public GameObject Container;
    public GameObject LoadingScreen;

    public UIToggle ToggleSkip;

    public void ActivateWarning()
    {
        Container.SetActive(true);
    }

    public void DisableContainer()
    {
        Container.SetActive(false);
    }

    public void ClickSkip()
    {
        // Passes the skip toggle's value at the moment of the click, so the handler learns whether
        // later launches should skip too.
        OnSkipClicked.Invoke(ToggleSkip.value);
    }

    public void ClickBind()
    {
        OnBindClicked.Invoke();
    }

    public void ClickRetrieve()
    {
        OnRetrieveClicked.Invoke();
    }

    public void ClickLoginRenvetra()
    {
        OnLoginClicked.Invoke();
    }

    public void ShowLoading()
    {
        LoadingScreen.SetActive(true);
    }

    public void HideLoading()
    {
        LoadingScreen.SetActive(false);
    }
}
