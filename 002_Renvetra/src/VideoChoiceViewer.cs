/*
 * Shows a spacer while ChoiceViewer reports its choices hidden and hides it otherwise, then lays
 * out ChoiceTable 0.3 s later.
 */
using System.Collections;
using UnityEngine;

public class VideoChoiceViewer : MonoBehaviour
{

    public GameObject ChoiceParent;
    public GameObject Space;
    public UITable ChoiceTable;

    #region Singleton Implementation

    private static VideoChoiceViewer _instance;

    public static VideoChoiceViewer Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
            _instance = this;
        else
            Destroy(this);
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    #endregion

    public void Rearrange()
    {
        if(ChoiceViewer.Instance.IsChoiceHidden)
        {
            // The activeSelf checks skip SetActive when the spacer is already in the wanted state.
            if(!Space.activeSelf)
            {
                Space.SetActive(true);
            }
        }
        else
        {
        
            if(Space.activeSelf)
            {
                Space.SetActive(false);
            }
        }

        // Without an assigned table, only the spacer changes.
        if (ChoiceTable != null)
            StartCoroutine(WaitRearrange());
    }

    IEnumerator WaitRearrange()
    {
        yield return new WaitForSeconds(0.3f);
        ChoiceTable.Reposition();
    }
}
