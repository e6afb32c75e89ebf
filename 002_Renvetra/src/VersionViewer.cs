/*
 * Single-instance update prompt: it shows the container with an update button, adds a skip button
 * only for a non-forced update, and forwards clicks to handlers that other code assigns.
 */
using UnityEngine;
using UnityEngine.Events;

public class VersionViewer : MonoBehaviour {
    private static VersionViewer _instance;

    public GameObject Container;
    public GameObject UpdateButton;
    public GameObject SkipButton;

    public static VersionViewer Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A duplicate destroys only this component and leaves the first instance registered.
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

    public void DisplayForceUpdate()
    {
        Container.SetActive(true);
        UpdateButton.SetActive(true);
        SkipButton.SetActive(false);
    }

    public void DisplayNewUpdate()
    {
        Container.SetActive(true);
        UpdateButton.SetActive(true);
        SkipButton.SetActive(true);
    }

    /// <summary>
    /// Empty defaults mean a click before any handler is assigned does nothing.
    /// </summary>
    public UnityAction OnUpdateClicked = () => { };
    public UnityAction OnSkipClicked = () => { };

    public void ClickUpdate()
    {
        OnUpdateClicked();
    }

    public void ClickSkip()
    {
        OnSkipClicked();
    }

}
