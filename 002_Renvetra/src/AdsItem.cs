/*
 * Shows one ad entry: the label appends " left" to the given text, SetIcon swaps the icon texture,
 * and ClickAd forwards the click to OnAdsClicked.
 */
using UnityEngine.Events;

public class AdsItem : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject Container;
    public UIButton Button;
    public UITexture Icon;
    public UILabel  Description;

    /// <summary>
    /// Starts as an empty lambda, so ClickAd can invoke it before any listener is assigned.
    /// </summary>
    public UnityEngine.Events.UnityAction OnAdsClicked = () => {};

    public void SetDescription(string text) {
        Description.text = string.Format("{0} left", text);
    }

    public void SetIcon(UnityEngine.Texture2D texture) {
        Icon.mainTexture = texture;
    }

    public void ClickAd() {
        OnAdsClicked.Invoke();
    }
}
