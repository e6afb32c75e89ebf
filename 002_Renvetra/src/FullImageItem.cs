/*
 * Links one carousel page to its FullImageChoice data and owns the texture shown on it. ResetImage
 * destroys that texture object, so it must not be shared with anything still in use.
 */
using UnityEngine;

public class FullImageItem : MonoBehaviour
{
    public UITexture ChoiceImage;

    private FullImageChoice _data;

    public FullImageChoice Data
    {
        get { return _data; }
    }

    public void SetData(FullImageChoice data)
    {
        _data = data;
    }

    public void ResetImage()
    {
        Destroy(ChoiceImage.mainTexture);
        ChoiceImage.mainTexture = null;
    }
}
