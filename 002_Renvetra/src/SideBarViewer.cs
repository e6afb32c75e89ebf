/*
 * Keeps the first side bar as the shared Instance and removes the component from any later copy.
 * Other code uses it to show or hide the login button.
 */
using UnityEngine;

public class SideBarViewer : MonoBehaviour
{
    private static SideBarViewer _instance;
    public static SideBarViewer Instance { get { return _instance; } }

    public GameObject LoginButton;

    public UILabel PlayerName;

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
            _instance = null;
    }

    void Start ()
    {
        
    }

    public void SetLoginButton(bool active)
    {
        LoginButton.SetActive(active);
    }
}
