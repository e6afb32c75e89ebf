/*
 * Single-instance progress display whose SetProgress takes a fraction and a description, reveals
 * the fill on the first update and shows the fraction as a whole percentage; VNProcessListener
 * subscribes it to DataLoader.OnDownloadProgress.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class DownloadBarViewer : MonoBehaviour 
{
	
	private static DownloadBarViewer _instance;
	public static DownloadBarViewer Instance { get { return _instance; } }
    
    public UILabel DescLabel;
    public UILabel PercentageLabel;
    public UIProgressBar ProgressBar;
    public GameObject FillContainer;

    void Awake()
    {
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
        // Only the registered instance clears the field, so a destroyed duplicate leaves it
        // intact.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void SetProgress(float progress, string desc)
    {
    	SetProgress_(progress, desc);
    }

    private void SetProgress_(float progress, string desc)
    {
        if (FillContainer != null && !FillContainer.activeSelf) 
        {
        	FillContainer.SetActive(true);
        }
    	
        DescLabel.text = desc;
        // Truncates rather than rounds, e.g. 0.456 gives 45%.
        PercentageLabel.text = (int)(progress*100) + "%";
        ProgressBar.value = progress;
    }
}
