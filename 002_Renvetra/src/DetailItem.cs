/*
 * Row in the chapter grid that shows one chapter summary.
 */
using UnityEngine;

public class DetailItem : MonoBehaviour {

    public UILabel ChapterSummary;

    public void SetSummary(string summary) {
        ChapterSummary.text = summary;
    }
}
