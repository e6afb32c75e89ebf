/*
 * Singleton that reacts to VisnovController's choice-description event. With SetUpDelegate
 * subscribed, each event shows the description and title for Constant.DESC_SCREEN_TIME seconds and
 * then advances the script. With SetSkipEvent subscribed, the event only advances it. Each Set
 * call needs its matching Unset on the same controller instance, or the handler stays attached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ChoiceDescViewer : MonoBehaviour
{
    private static ChoiceDescViewer _instance;

    public GameObject Container;
    public UILabel DescLabel;
    public UILabel TitleLabel;
    public IconFeedbackItem IconFeedback;

    private Coroutine _disableCoroutine;

    public static ChoiceDescViewer Instance
    {
        get { return _instance; }
    }

    private void Awake()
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

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetUpDelegate()
    {
        VisnovController.Instance.OnChoiceDescExecuted += UpdateVisual;
    }

    public void UnsetDelegate()
    {
        VisnovController.Instance.OnChoiceDescExecuted -= UpdateVisual;
    }

    public void SetSkipEvent()
    {
        VisnovController.Instance.OnChoiceDescExecuted += Skip;
    }

    public void UnsetSkipEvent()
    {
        VisnovController.Instance.OnChoiceDescExecuted -= Skip;
    }

    private void UpdateVisual(ChoiceDesc desc)
    {
        SetDesc(desc.Description, desc.Title);
        VisnovController.Instance.PlayNextCommand();
    }

    public void SetDesc(string desc, string title)
    {
        DescLabel.text = desc;
        TitleLabel.text = title;
        Container.SetActive(true);

        // A new description cancels the pending hide, so it stays up for the full time instead of
        // vanishing when the earlier timer ends.
        if (_disableCoroutine != null)
        {
            StopCoroutine(_disableCoroutine);
        }

        _disableCoroutine = StartCoroutine(DisableDesc());
    }

    IEnumerator DisableDesc()
    {
        yield return new WaitForSeconds(Constant.DESC_SCREEN_TIME);

        // Clearing the handle marks that no hide is pending.
        Container.SetActive(false);
        _disableCoroutine = null;
    }

    private void Skip(ChoiceDesc desc)
    {
        VisnovController.Instance.PlayNextCommand();
    }
}
