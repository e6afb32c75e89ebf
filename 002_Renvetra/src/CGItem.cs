/*
 * One album tile for a picture. The viewer sets its id, icon, caption and chapter, and SetLocked
 * swaps the locked cover for the picture while turning the collider off or on. Clicking loads the
 * full picture through AssetsManager and hands it, with the stored caption, to CGFullPreview.
 */
using UnityEngine;

using UnityEngine.Events;

public class CGItem : MonoBehaviour
{
    public GameObject LockedContainer;
    public GameObject CGContainer;
    public UITexture CGIcon;
    public BoxCollider Collider;
    public UILabel ChapterInfo;

    private string _cgId;

    private string _tagLine;
    
    public string CGId { get { return _cgId; } }

    /// <summary>
    /// This overload leaves _tagLine untouched, so the caption from an earlier call is kept.
    /// </summary>
    public void SetCGIcon(string cgId, Texture2D texture)
    {
        _cgId = cgId;
        CGIcon.mainTexture = texture;
    }

    public void SetCGIcon(string cgId, Texture2D texture, string tagLine)
    {
        _cgId = cgId;
        CGIcon.mainTexture = texture;
        _tagLine = tagLine;
    }

    public void SetChapterInfo(int chapter)
    {
        ChapterInfo.text = string.Format("CHAPTER {0}", chapter);
    }

    public void SetLocked(bool isLocked)
    {
        LockedContainer.SetActive(isLocked);
        CGContainer.SetActive(!isLocked);
        Collider.enabled = !isLocked;
    }

    public void ClickItem()
    {
        AssetsManager.LoadCGLocal(_cgId, "Background", SetCG, null);
    }

    private void SetCG(string id, Texture2D texture)
    {
        CGFullPreview.Instance.SetCG(texture);
        CGFullPreview.Instance.SetTagline(_tagLine);
    }
}
