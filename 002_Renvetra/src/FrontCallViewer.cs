/*
 * Singleton for the phone-call screen. SetupCaller fills in the caller's name and avatar, and the
 * Activate methods show the phone and either the incoming or the outgoing panel. AcceptPhone and
 * RejectPhone forward button presses to whatever delegates the caller assigned. DisablePhone plays
 * the phone's out-animation and deactivates the phone container only after that clip's length has
 * passed.
 */
using System.Collections;
using UnityEngine;

public class FrontCallViewer : MonoBehaviour
{
    private static FrontCallViewer _instance = null;

    public GameObject PhoneContainer;
    public GameObject Container;
    public GameObject CallIn;
    public GameObject CallOut;
    public UILabel CallerId;
    public UITexture CallerAvatar;
    public UIButton AcceptButton;
    public UIButton RejectButton;
    public BoxAnimator PhoneAnimator;

    /// <summary>
    /// Both start as empty lambdas, so the button handlers can be invoked before anything is
    /// assigned. Assigning replaces the handler; += adds to it.
    /// </summary>
    public UnityEngine.Events.UnityAction OnAccepted = () => { };
    public UnityEngine.Events.UnityAction OnRejected = () => { };

    public static FrontCallViewer Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Singleton checking
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A second instance removes only this component. Its GameObject and the other
            // components on it remain.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Singleton checking 
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetupCaller(string callerName, Texture2D avatar)
    {
        CallerId.text = TextTagParser.ReplaceVariable(callerName);

        // A null or zero-width avatar is hidden through alpha 0. The label still shows the name,
        // and the previously assigned texture stays on the widget.
        if (avatar != null && avatar.width > 0)
        {
            CallerAvatar.alpha = 1f;
            CallerAvatar.mainTexture = avatar;
        }
        else
        {
            CallerAvatar.alpha = 0f;
        }
    }

    public void ActivatePhone()
    {
        PhoneContainer.SetActive(true);
    }

    /// <summary>
    /// The container is not deactivated here. WaitPhoneOut does that after the out clip's length,
    /// so the animation can finish while it is still visible.
    /// </summary>
    public void DisablePhone()
    {
        PhoneAnimator.AnimateOut();
        StartCoroutine(WaitPhoneOut());
    }

    public void ActivateFrontCall()
    {
        Container.SetActive(true);
    }

    public void ActivateCallOut()
    {
        CallOut.SetActive(true);
        CallIn.SetActive(false);
    }

    public void ActivateCallIn()
    {
        CallOut.SetActive(false);
        CallIn.SetActive(true);
    }

    public void DisableFrontCall()
    {
        Container.SetActive(false);
    }

    public void AcceptPhone()
    {
        OnAccepted();
    }

    public void RejectPhone()
    {
        OnRejected();
    }

    private IEnumerator WaitPhoneOut()
    {
        yield return new WaitForSeconds(PhoneAnimator.GetOutClipLength());

        PhoneContainer.SetActive(false);
    }
}
