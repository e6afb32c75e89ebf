/*
 * Hides every dialogue box when a hide-boxes command runs, then lets the script continue.
 * UpdateVisual hides SayBoxViewer's boxes first. If a VideoCallViewer exists, it hides that
 * viewer's boxes next, and PlayNextCommand runs only after the last OnAllHidden. In skip mode,
 * Skip advances at once on each hide command, and entering skip hides the say boxes through the
 * same chain.
 */
using UnityEngine;
using UnityEngine.Events;

public class HideAllBoxListener : MonoBehaviour {
	private static HideAllBoxListener _instance;

	public static HideAllBoxListener Instance {
		get { return _instance; }
	}

    private void Awake() {
        if (_instance == null) {
            _instance = this;
        }
        else {
            Destroy(this);
        }
    }

    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void SetUpDelegate() {
		VisnovController.Instance.OnHideBoxesExecuted += UpdateVisual;
    }

	public void UnsetDelegate() {
		VisnovController.Instance.OnHideBoxesExecuted -= UpdateVisual;
	}

	public void SetSkipEvent() {
		VisnovController.Instance.OnSkip += SetSkip;
		VisnovController.Instance.OnHideBoxesExecuted += Skip;
	}

	public void UnsetSkipEvent() {
		VisnovController.Instance.OnSkip -= SetSkip;
		VisnovController.Instance.OnHideBoxesExecuted -= Skip;
	}

    /// <summary>
    /// Subscribes before calling HideAllBox, so the completion callback is already in place when
    /// hiding finishes.
    /// </summary>
    private void UpdateVisual() {
        SayBoxViewer.Instance.OnAllHidden += AllGeneralHidden;
        SayBoxViewer.Instance.HideAllBox();
    }

    /// <summary>
    /// Unsubscribes itself first so it runs once per hide request; otherwise later hides would fire
    /// it again.
    /// </summary>
    private void AllGeneralHidden() {
        SayBoxViewer.Instance.OnAllHidden -= AllGeneralHidden;

        if (VideoCallViewer.Instance != null) {
            VideoCallViewer.Instance.OnAllHidden += AllVideoHidden;
            VideoCallViewer.Instance.HideAllBox();
        }
        else {
            VisnovController.Instance.PlayNextCommand();
        }
    }

    private void AllVideoHidden() {
        VideoCallViewer.Instance.OnAllHidden -= AllVideoHidden;

        VisnovController.Instance.PlayNextCommand();
    }

	/// <summary>
	/// Acts only when skip turns on; a false value leaves the boxes as they are.
	/// </summary>
	private void SetSkip(bool isSkip) {
		if (isSkip) {
			SayBoxViewer.Instance.OnAllHidden += AllGeneralHidden;
			SayBoxViewer.Instance.HideAllBox();
		}
	}

	private void Skip() {
		VisnovController.Instance.PlayNextCommand();
	}
}
