using UnityEngine;

public class SettingsViewer : MonoBehaviour
{
    public string SettingId;

    public GameObject MainPanel;
    public GameObject SettingPanel;

    /// <summary>
    /// Callback action when 3 line icon is clicked
    /// </summary>
    public UnityEngine.Events.UnityAction OnOpen = delegate
    {

    };

    /// <summary>
    /// Callback action when close Icon is clicked
    /// </summary>
    public UnityEngine.Events.UnityAction OnClose = delegate
    {

    };

    /// <summary>
    /// Action to display setting sub page and hide main
    /// </summary>
    public void OpenSetting()
    {
        // Guards against registering the page twice with the home UI when already open.
        if (!SettingPanel.activeSelf)
        {
            HomeUIViewer.Instance.AddOpenPage(SettingId, CloseSetting, this);

            MainPanel.SetActive(false);
            SettingPanel.SetActive(true);

            OnOpen.Invoke();
        }
    }

    /// <summary>
    /// Action to hide setting sub page and display main
    /// </summary>
    public void CloseSetting()
    {
        if (SettingPanel.activeSelf)
        {
            MainPanel.SetActive(true);
            SettingPanel.SetActive(false);

            OnClose.Invoke();
        }

        // Always deregisters from the home UI, even when the panel was already closed.
        FlagClose();
    }

    public void FlagClose()
    {
        HomeUIViewer.Instance.RemoveUI(SettingId);
    }
}
