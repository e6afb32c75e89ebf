/*
 * One frame after start, sets the table's column count to how many items of ItemWidth fit in the
 * background width, and can spread the spare width as horizontal padding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TableModifier : MonoBehaviour {
    public UIWidget WidgetBG;
    public bool AdjustPaddingX = true;
    public UITable Table;
    public float ItemWidth;

    private bool _hasSet = false;

    void Start()
    {
        StartCoroutine(UpdateTable());
    }

    IEnumerator UpdateTable()
    {
        yield return null;

        // An ItemWidth of 0 skips all of this and leaves the table as it is.
        if(ItemWidth != 0)
        {
            int colNum = System.Math.Max(1, (int)(WidgetBG.width / ItemWidth));
            Table.columns = colNum;

            if (AdjustPaddingX)
            {
                // Width 1000 and ItemWidth 300 give 3 columns and 100 spare, so padding is 100 / 3
                // / 2, truncated to 16.
                int padding = (int)((WidgetBG.width - (ItemWidth * colNum)) / colNum / 2); //width - (itemWidth * col) = left right padding
                Vector2 padd = Table.padding;
                padd.x = padding;
                Table.padding = padd;
            }
            Table.Reposition();
        }
    }

}
