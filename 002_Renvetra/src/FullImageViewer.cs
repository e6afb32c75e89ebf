/*
 * Singleton carousel of full-screen image choices. A caller fetches pooled pages with GetItem,
 * fills their data and textures, then calls Show, which centres page 0. Dragging or the arrow
 * buttons clear the info panels. When a page settles in the centre, Centered fills the name,
 * question and price for it. ClickButton raises OnItemChosen once per showing. The caller answers
 * with FailChoose to allow another click, or HideAll, which may play a premium effect for 0.7 s,
 * raises OnAnimationEnd and returns every page to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FullImageViewer : MonoBehaviour
{
    private static FullImageViewer _instance = null;

    public GameObject Container;
    public ObjectPool ImagePool;
    public UIScrollView DragScroll;
    public UICenterOnChild CenterOnChild;
    public UITable Table;
    public UILabel Name;
    public UILabel Description;
    public UILabel Price;
    public UILabel PlayerGem;
    public GameObject GemContainer;
    public GameObject PremiumContainer;
    public GameObject NormalContainer;
    public GameObject PremiumNormal;
    public GameObject PremiumPressed;
    public GameObject Normal;
    public GameObject Pressed;
    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject PremiumParticle;
    public GameObject PremiumChoosen;
    public UIPlayTween OutTween;
    public UIPlayTween InTween;

    public UnityEngine.Events.UnityAction<FullImageChoice> OnItemChosen = (data) => { };
    public UnityEngine.Events.UnityAction<FullImageChoice> OnAnimationEnd = (data) => { };


    /// <summary>
    /// Pages in carousel order. The index into this list is what _currentItem, the arrow buttons
    /// and the chosen data all refer to.
    /// </summary>
    private List<FullImageItem> _items = new List<FullImageItem>();

    private int _currentItem = 0;
    /// <summary>
    /// Blocks repeated clicks until FailChoose, ResetUI or _HideAll clears it.
    /// </summary>
    private bool _isClicked;

    public static FullImageViewer Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Singleton checking
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Singleton checking 
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        DragScroll.onDragStarted += StartDrag;
        CenterOnChild.onFinished += Centered;

        // The left arrow starts hidden because the carousel opens on index 0.
        CenterOnChild.Recenter();

        LeftButton.SetActive(false);
    }

    private void StartDrag()
    {
        ResetUI();
    }

    /// <summary>
    /// Hides all info panels and resets both button visuals to unpressed. Centered and Show depend
    /// on this: their non-premium branches only switch panels on or off and never re-hide the gem
    /// counter or particle.
    /// </summary>
    private void ResetUI()
    {
        GemContainer.SetActive(false);
        PremiumContainer.SetActive(false);
        NormalContainer.SetActive(false);

        _isClicked = false;

        PremiumPressed.SetActive(false);
        Pressed.SetActive(false);
        Normal.SetActive(true);
        PremiumNormal.SetActive(true);
        PremiumParticle.SetActive(false);
        OutTween.Play(true);
    }

    /// <summary>
    /// Finds which page the centring ended on by comparing GameObjects and makes it current. If no
    /// page matches, _currentItem and the texts stay unchanged, but the in-tween still plays.
    /// </summary>
    private void Centered()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (CenterOnChild.centeredObject == _items[i].gameObject)
            {
                _currentItem = i;

                Name.text = TextTagParser.ReplaceVariable(_items[i].Data.OptionText);
                Description.text = TextTagParser.ReplaceVariable(_items[i].Data.Question);

                // A positive price shows the premium panel. For example, a price of 50 sets Price
                // to "50" and shows the player's current gem count beside it.
                if (_items[i].Data.PremiumPrice > 0)
                {
                    Price.text = _items[i].Data.PremiumPrice + string.Empty;
                    PremiumContainer.SetActive(true);

                    PlayerGem.text = PlayerDataManager.Data.Gem + string.Empty;
                    GemContainer.SetActive(true);

                    PremiumParticle.SetActive(true);

                    NormalContainer.SetActive(false);
                }
                else
                {
                    NormalContainer.SetActive(true);
                    PremiumContainer.SetActive(false);
                }

                // Arrows hide at the ends. With 3 pages, index 0 hides Left and index 2 hides
                // Right; with a single page both are hidden.
                if (i == 0)
                {
                    LeftButton.SetActive(false);
                }
                else
                {
                    LeftButton.SetActive(true);
                }

                if (i == _items.Count - 1)
                {
                    RightButton.SetActive(false);
                }
                else
                {
                    RightButton.SetActive(true);
                }

                break;
            }
        }

        InTween.Play(true);
    }

    public void Right()
    {
        if (_currentItem >= (_items.Count - 1))
        {
            return;
        }

        // The index is advanced before CenterOn. Centering later fires onFinished, and Centered
        // then recomputes the texts and arrows from the page it lands on.
        ResetUI();
        _currentItem++;
        CenterOnChild.CenterOn(_items[_currentItem].gameObject.transform);
    }

    public void Left()
    {
        if (_currentItem <= 0)
        {
            return;
        }

        ResetUI();
        _currentItem--;
        CenterOnChild.CenterOn(_items[_currentItem].gameObject.transform);
    }

    /// <summary>
    /// Pooled objects without a FullImageItem are not tracked, and null is returned for them. The
    /// table is repositioned on every call, so each new page is laid out in order.
    /// </summary>
    public FullImageItem GetItem()
    {
        GameObject obj = ImagePool.GetPooledObject();

        FullImageItem item = obj.GetComponent<FullImageItem>();

        if (item != null)
        {
            _items.Add(item);
        }

        Table.Reposition();

        return item;
    }

    /// <summary>
    /// Requires at least one page with Data set, since page 0 is read directly. The panels for page
    /// 0 are filled here as well as in Centered.
    /// </summary>
    public void Show()
    {
        Container.SetActive(true);

        _currentItem = 0;
        CenterOnChild.CenterOn(_items[0].gameObject.transform);

        Name.text = TextTagParser.ReplaceVariable(_items[0].Data.OptionText);
        Description.text = TextTagParser.ReplaceVariable(_items[0].Data.Question);

        if (_items[0].Data.PremiumPrice > 0)
        {
            Price.text = _items[0].Data.PremiumPrice + string.Empty;
            PremiumContainer.SetActive(true);

            PlayerGem.text = PlayerDataManager.Data.Gem + string.Empty;
            GemContainer.SetActive(true);

            PremiumParticle.SetActive(true);

            NormalContainer.SetActive(false);
        }
        else
        {
            // Non-premium pages also hide the gem counter and particle here, because ResetUI may
            // not have run since the last showing.
            NormalContainer.SetActive(true);
            PremiumContainer.SetActive(false);
            GemContainer.SetActive(false);
            PremiumParticle.SetActive(false);
        }

        InTween.Play(true);
    }

    public void SetGem()
    {
        if (PlayerDataManager.Data != null)
        {
            PlayerGem.text = PlayerDataManager.Data.Gem + string.Empty;
        }
    }

    public void ClickButton()
    {
        if (!_isClicked)
        {
            _isClicked = true;
            ChooseItem();
        }
    }

    private void ChooseItem()
    {
        OnItemChosen(_items[_currentItem].Data);
    }

    public void FailChoose()
    {
        _isClicked = false;
    }

    public void HideAll()
    {
        // Premium choices show PremiumChoosen and delay teardown by 0.7 s. Other choices tear down
        // at once.
        if (_items[_currentItem].Data.PremiumPrice > 0)
        {
            PremiumChoosen.SetActive(true);
            StartCoroutine(WaitPremiumFX());
        }
        else
        {
            _HideAll();
        }
    }

    private IEnumerator WaitPremiumFX()
    {
        yield return new WaitForSeconds(0.7f);
        _HideAll();
    }

    private void _HideAll()
    {
        // Raised before the pages are cleared, because it reads the current page's data.
        OnAnimationEnd(_items[_currentItem].Data);

        // Each page has its data cleared, its texture destroyed and is deactivated.
        // ReturnPooledObject is called once per page, and the list is emptied from the front.
        while (_items.Count > 0)
        {
            _items[0].SetData(null);
            _items[0].ResetImage();
            _items[0].gameObject.SetActive(false);
            ImagePool.ReturnPooledObject();
            _items.RemoveAt(0);
        }

        _currentItem = 0;
        _isClicked = false;
        PremiumChoosen.SetActive(false);
        Container.SetActive(false);
    }
}
