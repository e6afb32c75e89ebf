/*
 * Shows a survey button on the home screen when the news list holds a SurveyHome entry, and opens
 * that entry's link when the viewer reports a click.
 */
using UnityEngine;
using UnityEngine.Events;

public class SurveyController : MonoBehaviour
{
    public SurveyViewer Viewer;
    
    private int _surveyIdx = -1;

    void Start()
    {
        GetSurvey();

        if (Viewer != null)
        {
            Viewer.OnClicked += GoToSurvey;
        }
    }

    private void GetSurvey()
    {
        if (HomeDataManager.News != null && HomeDataManager.News.List != null)
        {
            for (int i = 0; i < HomeDataManager.News.List.Count; i++)
            {
                // There is no break, so when several survey entries exist the last one is used.
                if (HomeDataManager.News.List[i].Type == (int)EnumList.NewsType.SurveyHome)
                {
                    _surveyIdx = i;
                }
            }

            if (_surveyIdx == -1)
            {
                Viewer.ButtonContainer.SetActive(false);
            }
            else
            {
                Viewer.ButtonContainer.SetActive(true);
            }
        }
        else
        {
            Viewer.ButtonContainer.SetActive(false);
        }
    }

    private void GoToSurvey()
    {
        if (_surveyIdx != -1 && !string.IsNullOrEmpty(HomeDataManager.News.List[_surveyIdx].Link))
        {
            if (!HomeDataManager.News.List[_surveyIdx].Link.Contains("://"))
            {
                Application.OpenURL("https://" + HomeDataManager.News.List[_surveyIdx].Link);
            }
            else
            {
                Application.OpenURL(HomeDataManager.News.List[_surveyIdx].Link);
            }
        }
    }
}
