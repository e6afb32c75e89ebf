/*
 * Forwards the home data loader's download progress to the download bar, if one exists when Start
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class HomeLoadingListener : MonoBehaviour {

    public HomeDataLoader Loader;

	void Start () {
        if(DownloadBarViewer.Instance!=null )
            Loader.OnProgressDownload += DownloadBarViewer.Instance.SetProgress;
	}
}
