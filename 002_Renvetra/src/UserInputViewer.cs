/*
 * Shows a prompt with a text field. Once a non-empty value is submitted, it animates the box out,
 * hides it and passes the value to OnSubmitted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class UserInputViewer : MonoBehaviour
{
    public UnityAction<string> OnSubmitted = delegate { };

    public GameObject Container;
    public UILabel Description;
    public UIInput InputField;
    public BoxAnimator BoxAnimator;

    #region Singleton Implementation

    private static UserInputViewer _instance;

    public static UserInputViewer Instance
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


    public void SetDefault(string desc, string defaultValue)
    {
        Container.SetActive(true);
        Description.text = desc;
        InputField.value = defaultValue;
    }

    public void Submit()
    {
        // An empty value only logs a message and leaves the box open.
        if (string.IsNullOrEmpty(InputField.value))
        {
            Debug.Log("Value is empty!");
            return;
        }

        StartCoroutine(CloseBox());
    }

    IEnumerator CloseBox()
    {
        BoxAnimator.AnimateOut();
        yield return new WaitForSeconds(BoxAnimator.GetOutClipLength());
        Container.SetActive(false);
        // The value is read after the out animation, so it is whatever the field holds at that
        // moment.
        OnSubmitted(InputField.value);
    }
}
