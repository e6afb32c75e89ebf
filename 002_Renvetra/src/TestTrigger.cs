/*
 * Logs a message for each UI event hook it is wired to, and from a context menu shows a rewarded
 * video whose callbacks ignore the result.
 */
using UnityEngine;

public class TestTrigger : MonoBehaviour {

    public void Pressed()
    {
        Debug.Log("PRESSED");
    }

    public void Release()
    {
        Debug.Log("Release");
    }

    public void DragOut()
    {
        Debug.Log("Drag out");
    }

    public void Clicked()
    {
        Debug.Log("Clicked");
    }

    public void ClickButton()
    {
        Debug.Log("Click Button");
    }

    [ContextMenu("Show")]
    public void ShowVideo()
    {
        MyAds.ShowRewardedVideo(isFinished => { }, () => { });
    }

}
