/*
 * Singleton that lays out up to four pooled image choices. GetItem numbers each item in order and
 * wires its click to ImageChoiceListener and its selection to SetButton. Show parents the items
 * into the container that matches their count and auto-selects a lone item. SetButton shows a
 * premium or normal confirm button, and ChooseItem forwards the selected item's data once per
 * showing. When the timer runs out, the first default choice is picked. HideAll unhooks the items
 * and returns them to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageChoicesViewer : MonoBehaviour
{
    private static ImageChoicesViewer _instance = null;

    public GameObject ViewerContainer;
    public ImageChoicesContainer Container1;
    public ImageChoicesContainer Container2;
    public ImageChoicesContainer Container3;
    public ImageChoicesContainer Container4;
    public ChoiceItem ChoiceButton;
    public GameObject PremiumButton;
    public GameObject NormalButton;
    public UILabel QuestionLabel;
    public UILabel PriceLabel;
    public UILabel PremiumLabel;
    public UILabel NormalLabel;
    public UILabel GemLabel;
    public ChoiceTimer Timer;
    public ObjectPool ItemPool;

    private List<ImageChoicesItem> _items;
    private bool _hasChoseItem = false;
    /// <summary>
    /// Set only by SetButton. ChooseItem uses it as the index into _items.
    /// </summary>
    private int _selectedIndex = -1;

    public static ImageChoicesViewer Instance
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

            // Only the instance that becomes the singleton builds its list and subscribes to the
            // timer, and OnDestroy unsubscribes only that instance.
            _items = new List<ImageChoicesItem>();
            QuestionLabel.text = string.Empty;

            Timer.OnTimeUp += TimeUp;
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
            Timer.OnTimeUp -= TimeUp;
        }
    }

    public void SetQuestion(string question)
    {
        // An empty or null question leaves the previous label text in place. The gem count is
        // refreshed either way.
        if (!string.IsNullOrEmpty(question))
        {
            QuestionLabel.text = TextTagParser.ReplaceVariable(question);
        }

        if (PlayerDataManager.Data != null)
        {
            GemLabel.text = PlayerDataManager.Data.Gem + string.Empty;
        }
    }

    public void SetGem()
    {
        if (PlayerDataManager.Data != null)
        {
            GemLabel.text = PlayerDataManager.Data.Gem + string.Empty;
        }
    }

    public ImageChoicesItem GetItem()
    {
        // At most four items per showing, one for each layout container. A fifth call returns null
        // without touching the pool.
        if (_items.Count >= 4)
        {
            return null;
        }

        GameObject obj = ItemPool.GetPooledObject();

        ImageChoicesItem item = obj.GetComponent<ImageChoicesItem>();

        if (item != null)
        {
            // The click handler is added with +=, so HideAll has to remove it before the pooled
            // object can come back. OnSelected is replaced with plain assignment and needs no
            // removal.
            item.OnClicked += ImageChoiceListener.Instance.GoToRoute;
            // Index is the count before the add. For example, the third item fetched gets Index 2,
            // which AssignParent later uses as its slot.
            item.Index = _items.Count;
            item.OnSelected = SetButton;
            _items.Add(item);
        }
        else
        {
            Debug.Log("NULL");
        }

        return item;
    }

    public void AssignParent()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            // The total count picks the layout. For example, 3 items go into
            // Container3.Items[0..2]. A single item always goes into Container1's first slot,
            // whatever its index.
            if (_items.Count == 1)
            {
                // worldPositionStays false keeps each item's local position, so it sits where the
                // slot places it.
                _items[i].gameObject.transform.SetParent(Container1.Items[0].transform, false);
            }
            else if (_items.Count == 2)
            {
                _items[i].gameObject.transform.SetParent(Container2.Items[_items[i].Index].transform, false);
            }
            else if (_items.Count == 3)
            {
                _items[i].gameObject.transform.SetParent(Container3.Items[_items[i].Index].transform, false);
            }
            else if (_items.Count == 4)
            {
                _items[i].gameObject.transform.SetParent(Container4.Items[_items[i].Index].transform, false);
            }
        }
    }

    public void Show()
    {
        ViewerContainer.SetActive(true);

        PremiumButton.SetActive(false);
        NormalButton.SetActive(false);

        AssignParent();

        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].gameObject.SetActive(true);
            // Every item is first tweened back to its unselected look. When there is only one
            // item, it is then selected and shown as selected, so the confirm button appears
            // without a tap.
            _items[i].ForceDeselect();
        }

        if (_items.Count == 1)
        {
            _items[0].SelectItem();
            _items[0].ForceSelectView();
        }
    }

    public void HideAll()
    {
        ChoiceButton.Animator.AnimateOut();

        // Each item is hidden, its data cleared and its route handler removed. ReturnPooledObject
        // is called once per item until the list is empty.
        while (_items.Count > 0)
        {
            _items[0].gameObject.SetActive(false);
            _items[0].Data = null;
            _items[0].OnClicked -= ImageChoiceListener.Instance.GoToRoute;

            ItemPool.ReturnPooledObject();
            _items.RemoveAt(0);
        }

        Timer.DisableTimer();
        _hasChoseItem = false;
        ViewerContainer.SetActive(false);
    }

    public void SetButton(int index, int price, string text)
    {
        // An out-of-range index is only logged. It is still stored and later used by ChooseItem.
        if (index < 0 || index > _items.Count)
        {
            Debug.Log("IMAGE ITEM INDEX OUT: " + index);
        }

        _selectedIndex = index;

        // A positive price shows the premium button with the price. For example, price 30 sets
        // PriceLabel to "30", and the choice text goes on the premium label.
        if (price > 0)
        {
            PriceLabel.text = price.ToString();

            PremiumLabel.text = TextTagParser.ReplaceVariable(text);

            PremiumButton.SetActive(true);
            NormalButton.SetActive(false);
        }
        else
        {
            NormalLabel.text = TextTagParser.ReplaceVariable(text);

            NormalButton.SetActive(true);
            PremiumButton.SetActive(false);
        }
    }

    public void ChooseItem()
    {
        // Ensures only one pick per showing; reset in HideAll and FailChoose.
        if (!_hasChoseItem)
        {
            _hasChoseItem = true;
            _items[_selectedIndex].ClickItem();
        }
    }

    public void FailChoose()
    {
        _hasChoseItem = false;
    }

    /// <summary>
    /// Picks the first item whose data is marked default. ForceSelect runs SetButton through
    /// OnSelected, so _selectedIndex points at that item before ChooseItem. If no item is default,
    /// nothing happens.
    /// </summary>
    public void TimeUp()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].Data != null && _items[i].Data.IsDefault)
            {
                _items[i].ForceSelect();
                ChooseItem();
                break;
            }
        }
    }
}
