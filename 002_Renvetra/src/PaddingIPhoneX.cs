/*
 * Shows the padding object only when the screen is exactly 2436 by 1125 in either orientation,
 * then repositions the table so its layout matches.
 */
using UnityEngine;

public class PaddingIPhoneX : MonoBehaviour {
    public GameObject Padding;
    public UITable Table;

    private void Start()
    {
        if ((Screen.width == 2436 && Screen.height == 1125) || (Screen.width == 1125 && Screen.height == 2436))
        {
            Debug.Log("iPhone X detected!");
            Padding.SetActive(true);
            Table.Reposition();
        }
        else
        {
            Padding.SetActive(false);
            Table.Reposition();
        }
    }
}
