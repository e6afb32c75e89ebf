/*
 * Quit confirmation popup, kept as a single Instance. DisplayExit shows the container and plays
 * its open tween, and ClickYes quits the application.
 */
using UnityEngine;

public class ExitViewer : MonoBehaviour {

    public GameObject Container;
    public UIPlayTween PlayTween;

    private static ExitViewer _instance;

    public static ExitViewer Instance
    {
        get { return _instance; }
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
        }
    }
    
    public void ClickYes() {
        Application.Quit();
    }

    public void DisplayExit() {
        Container.SetActive(true);
        PlayTween.Play(true);
    }
}
