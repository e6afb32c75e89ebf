/*
 * Shows full-image choice commands and sends the player's pick to the target block of that choice.
 * UpdateVisual runs when VisnovController reports a full-image command. If no FullImageViewer
 * exists yet, it spawns the panel prefab and waits for it; it then fills one item and advances the
 * script. ChooseItem either jumps to the route at once or raises OnPremiumChosen and waits for
 * SuccessBuy or FailedPremium. _isProcessingChoice and _selected carry one pending pick across
 * those calls, so further picks are ignored meanwhile and a failed pick can be retried.
 */
using UnityEngine;
using UnityEngine.Events;

public class FullImageChoiceListener : MonoBehaviour {
	private static FullImageChoiceListener _instance;

	public GameObject NGUIParent;
	/// <summary>
	/// Starts as an empty delegate, so Invoke in ChooseItem needs no null check when nothing else
	/// is assigned.
	/// </summary>
	public UnityAction<FullImageChoice> OnPremiumChosen = new UnityAction<FullImageChoice>(delegate {
	});

	/// <summary>
	/// Set only for a priced pick. It is cleared by GoToRoute or FailedPremium; until then
	/// ChooseItem returns without doing anything.
	/// </summary>
	private bool _isProcessingChoice;
	private FullImageChoice _selected;

	public static FullImageChoiceListener Instance {
		get { return _instance; }
	}

    /// <summary>
    /// Keeps the first instance. A later duplicate destroys only this component, not its
    /// GameObject, and OnDestroy clears the static field only when this is the instance it holds.
    /// </summary>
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

    /// <summary>
    /// Plain C# event subscription, so calling this twice without UnsetDelegate makes every handler
    /// run twice per event.
    /// </summary>
    public void SetUpDelegate() {
		VisnovController.Instance.OnFullImageExecuted += UpdateVisual;
        VisnovController.Instance.OnFullImagePremiumSuccessed += SuccessBuy;
        VisnovController.Instance.OnFullImagePremiumFailed += FailedPremium;
    }

	public void UnsetDelegate() {
		VisnovController.Instance.OnFullImageExecuted -= UpdateVisual;
        VisnovController.Instance.OnFullImagePremiumSuccessed -= SuccessBuy;
        VisnovController.Instance.OnFullImagePremiumFailed -= FailedPremium;
	}

	private void UpdateVisual(FullImageChoice choice) {
        CameraMover.Instance.MoveCenter();

        if (FullImageViewer.Instance == null) {
            LoadFullImage();
            CoroutinePlayer.Instance.PlayCoroutine(WaitLoad(choice));
        }
        else {
            SetChoice(choice);
        }
    }

    /// <summary>
    /// WaitUntil checks the condition once per frame. OnItemChosen is subscribed here, once for
    /// each viewer this class spawns through LoadFullImage.
    /// </summary>
    private System.Collections.IEnumerator WaitLoad(FullImageChoice choice) {
        yield return new WaitUntil(() => FullImageViewer.Instance != null);

        FullImageViewer.Instance.OnItemChosen += ChooseItem;

        SetChoice(choice);
    }

    private void SetChoice(FullImageChoice choice) {
        FullImageItem item = FullImageViewer.Instance.GetItem();

		// Writing -2 into the command object before SetData means both the item and the price test
		// in ChooseItem see it.
		bool hasChoice = VisnovSaveManager.HasChoice(choice.ChoiceId);
		if (hasChoice) {
			choice.PremiumPrice = -2;
		}

        item.SetData(choice);
        item.ChoiceImage.mainTexture = AssetsManager.LoadImage(
            choice.ImageId, AssetsManager.ImageType.FullImage, choice.ImageName
		);
        item.gameObject.SetActive(true);
        FullImageViewer.Instance.Table.Reposition();

        // Looks one command ahead. If the next active command is another FullImageChoice, Show is
        // held back so the items fill before the panel opens. For example, with three choices in a
        // row, only the third calls Show.
        bool willShow = false;
        if (VisnovController.Instance.Flowchart.CurrentLocalIndex + 1 <
            VisnovController.Instance.Flowchart.ActiveCommands.Count 
            && VisnovController.Instance.Flowchart.ActiveCommands[VisnovController.Instance.Flowchart.CurrentLocalIndex + 1].GetType() == typeof(FullImageChoice)) {
            willShow = true;
        }

        if (!willShow) {
            FullImageViewer.Instance.Show();
        }

        // Advances right away, so each choice command in a run adds its item in turn; the player's
        // pick later leaves through PlayBlock.
        VisnovController.Instance.PlayNextCommand();
    }

    private void LoadFullImage() {
        NGUITools.AddChild(
            NGUIParent,
            Resources.Load("Visnov/Wardrobe Panel", typeof(GameObject)) as GameObject
        );
    }

    public void ChooseItem(FullImageChoice data) {
        if (_isProcessingChoice) {
            return;
        }

        _selected = data;

        // A price above zero, or the -2 marker, goes out through OnPremiumChosen and then waits.
        // Zero or any other negative price hides the panel and routes immediately.
        if (data.PremiumPrice > 0 || data.PremiumPrice == -2) {
            _isProcessingChoice = true;

            OnPremiumChosen.Invoke(data);
        }
        else {
            FullImageViewer.Instance.HideAll();

            GoToRoute(data);
        }
    }

    private void SuccessBuy(FullImageChoice data) {
        // Assigned before HideAll so that the route jump happens when the hide animation ends.
        // GoToRoute resets it to a no-op so it does not fire again.
        FullImageViewer.Instance.OnAnimationEnd = GoToRoute;

        FullImageViewer.Instance.HideAll();
    }

    private void GoToRoute(FullImageChoice data) {
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();

        // Clearing the flag here lets the next choice screen accept input.
        _selected = null;
        FullImageViewer.Instance.OnAnimationEnd = (_) => { };
        _isProcessingChoice = false;
        VisnovController.Instance.PlayBlock(data.TargetRoute);
    }

    private void FailedPremium(string msg, int errCode) {
        _isProcessingChoice = false;

        // Error codes 7007 and 7006 open ChoiceErrorViewer, and its OnIAPBought callback refreshes
        // the gem display. Any other code opens ErrorViewer with a retry that re-runs the stored
        // pick.
        if (errCode == 7007 || errCode == 7006) {
            ChoiceErrorViewer.Instance.OnIAPBought = UpdateGem;
            ChoiceErrorViewer.Instance.ShowMessage(msg);
        }
        else {
            ErrorViewer.Instance.OnRetryClicked = RetryChoice;
            ErrorViewer.Instance.EnableBackButton();
            ErrorViewer.Instance.SetError(msg, errCode);
            ErrorViewer.Instance.ActivateMenu();
        }
        // Runs in both branches, so the viewer always leaves its choosing state after a failure.
        FullImageViewer.Instance.FailChoose();
    }

    /// <summary>
    /// _selected still holds the failed pick, because only GoToRoute clears it.
    /// </summary>
    private void RetryChoice() {
        ChooseItem(_selected);
    }

    private void UpdateGem() {
        FullImageViewer.Instance.SetGem();
    }
}
