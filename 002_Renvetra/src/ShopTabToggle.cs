/*
 * Switches the shop between its special, diamond and key scroll panels. Each Activate method shows
 * one panel and hides the others, and ActivateVoucher hides all three. The Show methods first set
 * the tab and content toggles at the matching index (0 special, 1 diamond, 2 key, 3 voucher), then
 * activate.
 */
using UnityEngine;

public class ShopTabToggle : MonoBehaviour
{
    public GameObject SpecialScroll;
    public GameObject DiamondScroll;
    public GameObject KeyScroll;

    /// <summary>
    /// Both arrays need at least four entries, in the order the Show methods index them.
    /// </summary>
    public UIToggle[] TabToggleList;
    public UIToggle[] ContentToggle;

    // Use this for initialization
    void Start ()
    {
		
	}

    public void ActivateSpecial()
    {
        SpecialScroll.SetActive(true);
        DiamondScroll.SetActive(false);
        KeyScroll.SetActive(false);
    }

    public void ActivateDiamond()
    {
        DiamondScroll.SetActive(true);
        SpecialScroll.SetActive(false);
        KeyScroll.SetActive(false);
    }

    public void ActivateKey()
    {
        KeyScroll.SetActive(true);
        SpecialScroll.SetActive(false);
        DiamondScroll.SetActive(false);
    }

    /// <summary>
    /// No voucher panel is held here, so this only hides the other three.
    /// </summary>
    public void ActivateVoucher()
    {
        SpecialScroll.SetActive(false);
        DiamondScroll.SetActive(false);
        KeyScroll.SetActive(false);
    }

    public void ShowSpecial()
    {
        TabToggleList[0].Set(true, true);
        ContentToggle[0].Set(true, true);

        ActivateSpecial();
    }

    public void ShowDiamond()
    {
        TabToggleList[1].Set(true, true);
        ContentToggle[1].Set(true, true);

        ActivateDiamond();
    }

    public void ShowKey()
    {
        TabToggleList[2].Set(true, true);
        ContentToggle[2].Set(true, true);

        ActivateKey();
    }

    public void ShowVoucher()
    {
        TabToggleList[3].Set(true, true);
        ContentToggle[3].Set(true, true);

        ActivateVoucher();
    }
}
