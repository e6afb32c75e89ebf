using UnityEngine;

/// <summary>
/// Viewer for Survey Popup
/// </summary>
public class SurveyViewer : MonoBehaviour
{
    public GameObject ButtonContainer;

    /// <summary>
    /// Callbace when survey popup is clicked
    /// </summary>
    public UnityEngine.Events.UnityAction OnClicked = delegate
    {

    };

    /// <summary>
    /// Handler when user click this popup
    /// </summary>
    public void ClickSurvey()
    {
        // Forwards the click with no check of its own.
        OnClicked.Invoke();
    }
}
