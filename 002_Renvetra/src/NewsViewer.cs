/*
 * Singleton news dialog. SetNews fills the subtitle, description and link, then repositions the
 * table. It shows the banner at the image's pixel size, or hides it when no image is given.
 * DisplayNews only activates the container; the approve and cancel buttons invoke OnApproved with
 * the stored link, or OnCancel.
 */
using UnityEngine;

public class NewsViewer : MonoBehaviour
{
	private static NewsViewer _instance;
	
	public GameObject Container;

	public UILabel Subtitle;
	public UILabel Description;

	public UITexture Banner;

	public UITable Table;

	public UnityEngine.Events.UnityAction<string> OnApproved = (url) => {};
	public UnityEngine.Events.UnityAction OnCancel =() => {};

	private string _url;
	
	public static NewsViewer Instance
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

	public void SetNews(string subtitle, string desc, string url = "", Texture2D image = null)
	{
		Subtitle.text = subtitle;
		Description.text = desc;
		// The link defaults to empty and is passed to OnApproved unchanged.
		_url = url;
		if (image != null)
		{
			Banner.mainTexture = image;
			// The banner takes the texture's pixel size; e.g. a 600x300 image gives a 600x300
			// widget.
			Banner.width = image.width;
			Banner.height = image.height;
			Banner.gameObject.SetActive(true);
		}
		else
			Banner.gameObject.SetActive(false);
		
		Table.Reposition();
	}

	public void ClickApprove()
	{
		OnApproved(_url);
	}

	public void ClickCancel()
	{
		OnCancel();
	}

	public void DisplayNews()
	{
		Container.SetActive(true);
	}
}
