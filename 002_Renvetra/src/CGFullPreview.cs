/*
 * Full-screen preview for one picture, reached through a static Instance. The first component to
 * wake becomes the instance, later ones remove themselves, and OnDestroy clears the slot.
 * SetTagline shows the caption container only for non-empty text.
 */
using UnityEngine;
using UnityEngine.Events;

public class CGFullPreview : MonoBehaviour
{
    private static CGFullPreview _instance;

    public UITexture CGFull;

    public UILabel TaglineLabel;
    public GameObject TagLineContainer;
    
    public static CGFullPreview Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetCG(Texture2D texture)
    {
        CGFull.mainTexture = texture;
    }

    public void SetTagline(string text)
    {
        TaglineLabel.text = text;
        if (string.IsNullOrEmpty(text))
        {
            TagLineContainer.SetActive(false);
        }
        else
        {
            TagLineContainer.SetActive(true);
        }
    }
}
