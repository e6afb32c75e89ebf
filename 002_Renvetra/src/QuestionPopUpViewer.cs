/*
 * Holds one agree-or-skip pop-up whose buttons call Agree and Skip, which pass the press on to the
 * subscribed callbacks. Only Agree also hides the pop-up, so after Skip it is up to the listener
 * whether DisableNotif is called.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestionPopUpViewer : MonoBehaviour
{

    public UnityAction OnAgreeClicked = delegate { };
    public UnityAction OnSkipClicked = delegate { };
    public GameObject Container;

    #region Singleton Implementation

    private static QuestionPopUpViewer _instance;

    public static QuestionPopUpViewer Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance to wake becomes Instance, and a later one destroys only its own
    /// component.
    /// </summary>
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


    public void Agree()
    {
        OnAgreeClicked();
        DisableNotif();
    }

    public void Skip()
    {
        OnSkipClicked();
    }

    public void ActivateNotif()
    {
        if (!Container.activeSelf)
        {
            Container.SetActive(true);
        }
    }

    public void DisableNotif()
    {
        if (Container.activeSelf)
        {
            Container.SetActive(false);
        }
    }

}
