/*
 * One shop tile: setters fill its labels, a click reports the stored id to the buy callback, and
 * its icon is downloaded from a link, deferred while the object is inactive and resumed when it is
 * enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShopItem : MonoBehaviour {
    public UILabel Price;
    public UILabel Qty;
    public UILabel Bonus;
    public UILabel Timer;
    public UITexture Icon;
    public GameObject LimitedOffer;

    private string _id;
    private string _iconLink;
    private bool _finishDownload = true;
    private bool _hasPending = false;

    private void OnEnable()
    {
        // Coroutines cannot run on an inactive object, so a download requested while hidden, or
        // still unfinished when the tile was disabled, is started again here.
        if (_hasPending || !_finishDownload)
        {
            StartCoroutine(_DownloadIcon());
        }
    }

    public void SetId(string id)
    {
        _id = id;
    }

    public void SetLimitedOffer(bool isLimited)
    {
        LimitedOffer.SetActive(isLimited);
    }

    public void SetBonus(string bonus)
    {
        Bonus.text = bonus;
    }

    public void SetTimer(string time)
    {
        Timer.text = time;
    }

    public void SetPrice(string curr, string price)
    {
        Price.text = price;
    }

    public void SetQty(int qty)
    {
        Qty.text = string.Format("x{0}", qty);
    }

    public UnityAction<string> OnClickBuy = (a) => { };
    public void ClickItem()
    {
        OnClickBuy(_id);
    }

    public void DownloadIcon(string link)
    {
        // Passing the same link again does nothing, so refreshing a tile does not restart its
        // download; an empty link is stored but starts nothing.
        if (_iconLink == link) return;
        _iconLink = link;
        if (!string.IsNullOrEmpty(link))
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(_DownloadIcon());
            }
            else
            {
                _hasPending = true;
            }
        }
    }

    public void RetryDownloadIcon()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_DownloadIcon());
        }
        else
        {
            _hasPending = true;
        }
    }

    private IEnumerator _DownloadIcon()
    {
        _finishDownload = false;
        WWW imageWWW = new WWW(_iconLink);
        yield return imageWWW;
        if (imageWWW.error == null)
        {
            Icon.mainTexture = imageWWW.texture;
            Icon.width = imageWWW.texture.width;
            Icon.height = imageWWW.texture.height;
            _hasPending = false;
            _finishDownload = true;
        }
        else
        {
            // On error the download starts again, or is marked pending if the tile is hidden; both
            // flags stay unfinished until a request succeeds.
            RetryDownloadIcon();
        }
    }
}
