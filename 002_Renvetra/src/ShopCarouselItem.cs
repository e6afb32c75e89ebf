/*
 * One carousel banner slot: SetItem stores a texture and a code, and a click passes that stored
 * code to OnClicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCarouselItem : MonoBehaviour
{
    public UITexture Banner;

    private string _code;

    /// <summary>
    /// Callback when item is clicked
    /// </summary>
    public UnityEngine.Events.UnityAction<string> OnClicked = delegate (string a) { };

    public void SetItem(Texture2D tex, string code)
    {
        _code = code;
        Banner.mainTexture = tex;
    }

    public void ClickItem()
    {
        OnClicked.Invoke(_code);
    }
}
