/*
 * Storage-full warning panel: SetDescription writes a fixed message, OpenWarning plays its open
 * tween, and the two buttons forward to delegates that VNProcessListener hooks to resume
 * downloading or return home.
 */
using UnityEngine;
using UnityEngine.Events;

public class DownloadNotifViewer : MonoBehaviour 
{
	public UnityAction OnDownloadClicked = () =>
	{
	};
	
	public UnityAction OnCancelClicked = () =>
	{
	};
	
    public UILabel Description;
    public UIPlayTween OpenTween;

    public void SetDescription(string txt)
    {
        Description.text = string.Format("Tempat penyimpanan penuh. Kamu bisa menghapus data buku dengan menekan tombol 'Clear Data' pada halaman utama saat memilih buku.", txt);
    }

    public void OpenWarning()
    {
        OpenTween.Play(true);
    }
    
    public void ClickDownload()
    {
    	OnDownloadClicked();
    }
    
    public void ClickCancel()
    {
    	OnCancelClicked();
    }
}
