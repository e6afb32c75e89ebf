/*
 * Runs a looping featured-image carousel with a row of page dots. Init pulls one dot per item (at
 * least one), anchors the dot container between the first and last dot, and centers on the second
 * image; with items it also arms the auto-scroll timer. Update counts the timer down and advances
 * with SwipeLeft. Drags reported by SwipeListener pause the timer or swipe by hand. Each swipe
 * wraps both indexes and moves the image behind the old center to the far side of the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CarouselScroll : MonoBehaviour {
    public SwipeListener SwipeListener;

    [Header("Dot Pointer")]
    public ObjectPool DotBGPool;
    public UIWidget DotContainerAnchor;
    public UIGrid DotGrid;
    public UIScrollBar DotScrollBar;
    public List<GameObject> DotBGs;

    [Header("Featured Image")]
    public List<UIWidget> FeaturedImages;
    public UITable FeaturedImageTable;
    public UICenterOnChild CenterFeaturedImage;

    /// <summary>
    /// Seconds between automatic advances; every swipe resets the countdown to this value.
    /// </summary>
    public float AutoScrollDelay = 2f;

    public UnityEngine.Events.UnityAction<int, int> OnCentered = (a, b) => {};

    private int _dotIndex = 0;

    private int _imgIndex = 0;

    private bool _pauseAuto = false;

    /// <summary>
    /// Countdown until the next automatic SwipeLeft. Zero means idle, so when Init gets 0 items the
    /// timer is never armed.
    /// </summary>
    private float _autoDelay;

    private void Start()
    {
        FeaturedImageTable.Reposition();

        if (SwipeListener != null)
        {
            SwipeListener.OnDragStart += PauseAuto;
            SwipeListener.OnDragStop += ResumeAuto;

            SwipeListener.OnDragLeft += SwipeLeft;
            SwipeListener.OnDragRight += SwipeRight;
        }
    }

    void Update()
    {
        if (!_pauseAuto && _autoDelay > 0)
        {
            _autoDelay -= Time.deltaTime;
            if (_autoDelay <= 0)
            {
                _autoDelay = 0;
                SwipeLeft();
            }
        }
    }

    IEnumerator AdjustDot()
    {
        yield return new WaitForSeconds(0.1f);
        DotScrollBar.Set(1f, true);
        DotScrollBar.Set(0f, true);
    }

    public void Init(int item)
    {
        // With zero items one dot is still created, but CenterOn is not hooked and the timer is
        // not armed.
        if (item == 0)
        {
            GameObject dot = DotBGPool.GetPooledObject();
            dot.SetActive(true);
            DotBGs.Add(dot);
            DotGrid.Reposition();

            DotContainerAnchor.leftAnchor.Set(DotBGs[0].transform, 0.5f, 0);
            DotContainerAnchor.rightAnchor.Set(DotBGs[DotBGs.Count - 1].transform, 0.5f, 0);

            DotScrollBar.numberOfSteps = DotBGs.Count;

            StartCoroutine(AdjustDot());

            CenterFeaturedImage.CenterOn(FeaturedImages[1].gameObject.transform);
        }
        else
        {
            for (int i = 0; i < item; i++)
            {
                GameObject dot = DotBGPool.GetPooledObject();
                dot.SetActive(true);
                DotBGs.Add(dot);
            }

            DotGrid.Reposition();

            DotContainerAnchor.leftAnchor.Set(DotBGs[0].transform, 0.5f, 0);
            DotContainerAnchor.rightAnchor.Set(DotBGs[DotBGs.Count - 1].transform, 0.5f, 0);

            DotScrollBar.numberOfSteps = DotBGs.Count;

            StartCoroutine(AdjustDot());

            CenterFeaturedImage.CenterOn(FeaturedImages[1].gameObject.transform);

            CenterFeaturedImage.onFinished = CenterOn;
            _dotIndex = 0;
            // _imgIndex starts at 1 to match the image centered above, and _dotIndex 0 is the
            // first dot.
            _imgIndex = 1;
            _autoDelay = AutoScrollDelay;
        }
    }

    private void SwipeLeft()
    {
        if (DotBGs.Count <= 1)
        {
            return;
        }
        
        _dotIndex++;
        if (_dotIndex >= DotBGs.Count)
        {
            _dotIndex = 0;
        }

        // The bar value is the dot position as a fraction, e.g. dot 2 of 5 gives 2/4 = 0.5. The
        // guard at the top of the method keeps the divisor from being zero.
        DotScrollBar.Set((float) _dotIndex/(DotBGs.Count-1), true);

        int cacheImgIndex = _imgIndex;

        _imgIndex++;
        if (_imgIndex >= FeaturedImages.Count)
        {
            _imgIndex = 0;
        }

        // pos lies one width right of the new center image, and the image left of the old center
        // is moved there. With images 0,1,2 centered on 1, a swipe centers 2 and moves 0 to its
        // right.
        Vector3 pos = FeaturedImages[_imgIndex].gameObject.transform.localPosition;
        pos.x += FeaturedImages[_imgIndex].width;

        CenterFeaturedImage.CenterOn(FeaturedImages[_imgIndex].gameObject.transform);

        // Wraps: when the old center was index 0, the image behind it is the last one.
        if (cacheImgIndex - 1 < 0)
        {
            FeaturedImages[FeaturedImages.Count - 1].gameObject.transform.localPosition = pos;
        }
        else
        {
            FeaturedImages[cacheImgIndex - 1].gameObject.transform.localPosition = pos;
        }
        
        // Any swipe, manual or automatic, restarts the countdown and clears the pause.
        _autoDelay = AutoScrollDelay;
        _pauseAuto = false;
    }

    private void SwipeRight()
    {
        if (DotBGs.Count <= 1)
        {
            return;
        }

        _dotIndex--;
        if (_dotIndex < 0)
        {
            _dotIndex = DotBGs.Count - 1;
        }

        DotScrollBar.Set((float)_dotIndex/(DotBGs.Count-1), true);

        int cacheImgIndex = _imgIndex;

        _imgIndex--;
        if (_imgIndex < 0)
        {
            _imgIndex = FeaturedImages.Count - 1;
        }

        // Mirror of SwipeLeft: the image right of the old center moves one width left of the new
        // center.
        Vector3 pos = FeaturedImages[_imgIndex].gameObject.transform.localPosition;
        pos.x -= FeaturedImages[_imgIndex].width;

        CenterFeaturedImage.CenterOn(FeaturedImages[_imgIndex].gameObject.transform);

        if (cacheImgIndex + 1 >= FeaturedImages.Count)
        {
            FeaturedImages[0].gameObject.transform.localPosition = pos;
        }
        else
        {
            FeaturedImages[cacheImgIndex + 1].gameObject.transform.localPosition = pos;
        }
        
        _autoDelay = AutoScrollDelay;
        _pauseAuto = false;
    }

    public void PauseAuto()
    {
        _pauseAuto = true;
    }

    public void ResumeAuto()
    {
        _pauseAuto = false;
    }

    /// <summary>
    /// Hooked to UICenterOnChild.onFinished in Init; passes the current dot and image indexes to
    /// OnCentered.
    /// </summary>
    private void CenterOn()
    {
        OnCentered.Invoke(_dotIndex, _imgIndex);
    }
}
