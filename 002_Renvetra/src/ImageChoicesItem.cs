/*
 * One image choice button. SetUpItem sets its texture and shows the premium or the normal frame
 * depending on whether the price is positive. Selecting reports index, price and text through
 * OnSelected. Clicking hands Data to OnClicked. ForceSelectView and ForceDeselect play the
 * UIPlayTween on the same GameObject forward or backward.
 */
using UnityEngine;

public class ImageChoicesItem : MonoBehaviour 
{
	/// <summary>
	/// -1 until a viewer assigns the item's position in its list.
	/// </summary>
	public int Index = -1;
	public UIButton Button;
	public UITexture ItemIcon;
	public GameObject PremiumContainer;
	public GameObject NormalContainer;

	public ImageChoice Data;

	public UnityEngine.Events.UnityAction<int, int, string> OnSelected = (index, price, text) => { };
	public UnityEngine.Events.UnityAction<ImageChoice> OnClicked = (data) => { };

	private int _price;
	private string _choiceText;
    private bool _onSelectedAssigned;

	public void SetUpItem(Texture2D texture, int price, string choiceText)
	{
		ItemIcon.mainTexture = texture;
		_price = price;
		_choiceText = choiceText;

		if(_price > 0)
		{
			PremiumContainer.SetActive(true);
			NormalContainer.SetActive(false);
		}
		else
		{
			PremiumContainer.SetActive(false);
			NormalContainer.SetActive(true);
		}
	}

    /// <summary>
    /// Only the first method passed here is kept. Later calls are ignored, although direct
    /// assignment to OnSelected still replaces it.
    /// </summary>
    public void SetOnSelected(UnityEngine.Events.UnityAction<int, int, string> method)
    {
        if (_onSelectedAssigned)
            return;

        OnSelected = method;

        _onSelectedAssigned = true;
    }
	
	/// <summary>
	/// Runs the button's own onClick delegates as if it had been tapped, then reports the selection
	/// through OnSelected.
	/// </summary>
	public void ForceSelect()
	{
		EventDelegate.Execute(Button.onClick);
		SelectItem();
	}

	public void SelectItem()
	{
		OnSelected(Index, _price, _choiceText);
	}

	public void ForceSelectView()
	{
		UIPlayTween anim = base.gameObject.GetComponent<UIPlayTween>();
        anim.Play(true);
	}

    public void ForceDeselect()
    {
		UIPlayTween anim = base.gameObject.GetComponent<UIPlayTween>();
        anim.Play(false);
    }

	public void ClickItem()
	{
		OnClicked(Data);
	}
}
