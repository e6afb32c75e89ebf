/*
 * Wires the asset pipeline's events to UI at Start: load and batch errors open ErrorViewer with
 * their retry action, a low-space size opens the warning, and progress feeds the download bar.
 */
using UnityEngine;
using UnityEngine.Events;

public class VNProcessListener : MonoBehaviour 
{
	public VNResouceProcessor Processor;
	public DownloadNotifViewer DownloadViewer;

	// Use this for initialization
	void Start () 
	{
		DownloadViewer.OnDownloadClicked += ClickDownload;
		DownloadViewer.OnCancelClicked += ClickCancel;
		Processor.OnBatchFailed += ShowError;
		Processor.DataLoader.OnLoadError += ShowError;
		Processor.DataLoader.OnRequestSizeSuccessed += ShowWarning;
		// Needs DownloadBarViewer.Instance already set by its Awake, or this line throws.
		Processor.DataLoader.OnDownloadProgress += DownloadBarViewer.Instance.SetProgress;
	}
	
	private void ShowError(int code, string msg, UnityAction onRetry) 
	{
		ErrorViewer.Instance.SetError(msg, code);
		// Replaces any earlier retry action, so Retry reruns only the latest failed step.
		ErrorViewer.Instance.OnRetryClicked = onRetry;
		ErrorViewer.Instance.ActivateMenu();
	}
	
	private void ShowWarning(string size)
	{
		DownloadViewer.SetDescription(size);
		DownloadViewer.OpenWarning();
	}
	
	private void ClickDownload()
	{
		Processor.DataLoader.DownloadAssets();
	}
	
	private void ClickCancel()
	{
		SceneLoader.Instance.GoToHome();
	}
}
