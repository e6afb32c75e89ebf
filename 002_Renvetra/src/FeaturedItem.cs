/*
 * One slide in the featured carousel, whose click behavior depends on its FEATURED_TYPE.
 * SetFeatured stores the type and link. ClickFeatured then opens a URL for LINK, passes the link
 * as a book id through OnBookClicked for BOOK, or raises OnShopClicked for SHOP.
 */
using UnityEngine;
using UnityEngine.Events;

public class FeaturedItem : MonoBehaviour
{
    public UITexture Icon;
    public UIPlayTween BookTween;

    public UnityAction<string> OnBookClicked = delegate { };
    public UnityAction OnShopClicked = delegate { };

    private FeaturedViewer.FEATURED_TYPE _type;
    private string _link;
    private bool _isClickable;

    public void SetFeatured(Texture2D icon, FeaturedViewer.FEATURED_TYPE type, string link)
    {
        Icon.mainTexture = icon;
        _type = type;
        // IMAGE slides drop the link and ignore clicks.
        if (type == FeaturedViewer.FEATURED_TYPE.IMAGE)
        {
            _link = string.Empty;
            _isClickable = false;
            BookTween.enabled = false;
        }
        else
        {
            _link = link;
            _isClickable = true;
            // The book tween is enabled only for BOOK slides.
            if (type == FeaturedViewer.FEATURED_TYPE.BOOK)
            {
                BookTween.enabled = true;
            }
            else
            {
                BookTween.enabled = false;
            }
        }
    }

    public void ClickFeatured()
    {
        if (!_isClickable) { return; }
        if (_type == FeaturedViewer.FEATURED_TYPE.LINK)
        {
            // An empty link does nothing instead of opening a blank URL.
            if (!string.IsNullOrEmpty(_link))
            {
                Application.OpenURL(_link);
            }
        }
        else if (_type == FeaturedViewer.FEATURED_TYPE.BOOK)
        {
            OnBookClicked(_link);
        }
        else if (_type == FeaturedViewer.FEATURED_TYPE.SHOP)
        {
            OnShopClicked();
        }
    }
}
