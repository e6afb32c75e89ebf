using UnityEngine;

/// <summary>
/// This handler is to toggle and sync which side menu is currently active
/// should always toggle home button if game is initiated
/// </summary>
public class SideMenuToggle : MonoBehaviour
{
    public GameObject HomePage;
    public UIToggle[] SideToggle;

    /// <summary>
    /// On every enable, resyncs the toggles to the home entry at index 0 while the home page is
    /// visible.
    /// </summary>
    private void OnEnable()
    {

        if (HomePage.activeSelf)
        {
            SideToggle[0].Set(true, true);

            for (int i = 1; i < SideToggle.Length; i++)
            {
                SideToggle[i].Set(false, true);
            }
        }
    }
}
