/*
 * Builds one image-choice item for each ImageChoice command and, once the player picks, sends the
 * story to the target block of that choice. UpdateVisual sets the question, timer, art and price
 * on a free item, then advances. GoToRoute either calls Next at once or, for a priced pick, raises
 * OnChoiceChosen and waits for VisnovController to report success (Next) or failure
 * (FailedPremium). _isProcessingChoice and _selected keep one pending pick, so input is blocked
 * while it is in flight and the pick can be retried.
 */
using UnityEngine;
using UnityEngine.Events;

public class ImageChoiceListener : MonoBehaviour {
	private static ImageChoiceListener _instance;

	/// <summary>
	/// An empty delegate by default, so Invoke is safe to call when nothing else is assigned.
	/// </summary>
	public UnityAction<ImageChoice> OnChoiceChosen = new UnityAction<ImageChoice>(delegate {
	});

	private bool _isProcessingChoice;
	private ImageChoice _selected;

	public static ImageChoiceListener Instance {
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
		VisnovController.Instance.OnImageChoiceExecuted += UpdateVisual;
        VisnovController.Instance.OnImagePremiumSuccessed += Next;
        VisnovController.Instance.OnImagePremiumFailed += FailedPremium;
    }

	public void UnsetDelegate() {
		VisnovController.Instance.OnImageChoiceExecuted -= UpdateVisual;
        VisnovController.Instance.OnImagePremiumSuccessed -= Next;
        VisnovController.Instance.OnImagePremiumFailed -= FailedPremium;
	}

	private void UpdateVisual(ImageChoice choice) {
        ImageChoicesItem item = ImageChoicesViewer.Instance.GetItem();
        // When the viewer has no item to give, the command is skipped and the script moves on
        // without showing anything.
        if (item == null) {
            VisnovController.Instance.PlayNextCommand();
            return;
        }
        item.Data = choice;

        ImageChoicesViewer.Instance.SetQuestion(choice.Question);

        // A Time above zero starts the viewer-wide timer with that value; zero or less disables
        // it. In a run of choices, the last command to set it wins.
        if (choice.Time > 0) {
            ImageChoicesViewer.Instance.Timer.SetTime(choice.Time);
        }
        else {
            ImageChoicesViewer.Instance.Timer.DisableTimer();
        }

		// Marks the command with -2 before SetUpItem, so the item shows that price and GoToRoute
		// treats the option as priced.
		bool hasChoice = VisnovSaveManager.HasChoice(choice.ChoiceId);
		if (hasChoice) {
			choice.PremiumPrice = -2;
		}

        item.SetUpItem(
            AssetsManager.LoadImage(choice.ImageId, AssetsManager.ImageType.Image, choice.ImageName),
            choice.PremiumPrice,
            choice.OptionText
        );

        // Looks one command ahead. Show runs only on the last ImageChoice of a consecutive run;
        // for example, with two in a row, only the second opens the viewer.
        bool willShow = false;
        if (VisnovController.Instance.Flowchart.CurrentLocalIndex + 1 <
            VisnovController.Instance.Flowchart.ActiveCommands.Count 
            && VisnovController.Instance.Flowchart.ActiveCommands[VisnovController.Instance.Flowchart.CurrentLocalIndex + 1].GetType() == typeof(ImageChoice)) {
            willShow = true;
        }

        if (!willShow) {
            ImageChoicesViewer.Instance.Show();
        }

		VisnovController.Instance.PlayNextCommand();
	}

    public void GoToRoute(ImageChoice data) {
        if (_isProcessingChoice) {
            return;
        }

        _selected = data;

        // A price above zero, or -2, goes through OnChoiceChosen and blocks further picks. Zero or
        // any other negative price calls Next directly.
        if (data.PremiumPrice > 0 || data.PremiumPrice == -2) {
            _isProcessingChoice = true;

            OnChoiceChosen.Invoke(data);
        }
        else {
            Next(data);
        }
    }

    /// <summary>
    /// Also subscribed to OnImagePremiumSuccessed, so a successful purchase lands here. It clears
    /// the pending pick and hides the viewer before jumping to the route.
    /// </summary>
    public void Next(ImageChoice data) {
        ErrorViewer.Instance.DisableBackButton();
        ErrorViewer.Instance.DeactivateMenu();

        _isProcessingChoice = false;
        _selected = null;
        ImageChoicesViewer.Instance.HideAll();
        VisnovController.Instance.PlayBlock(data.TargetRoute);
    }

    public void FailedPremium(string msg, int errCode) {
        _isProcessingChoice = false;

        // Codes 7007 and 7006 open ChoiceErrorViewer with a gem refresh. Every other code opens
        // ErrorViewer with a retry button and a back button.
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
        ImageChoicesViewer.Instance.FailChoose();
    }


    /// <summary>
    /// Re-enters GoToRoute with the stored pick; the flag was cleared in FailedPremium, so the pick
    /// is not ignored.
    /// </summary>
    private void RetryChoice() {
        GoToRoute(_selected);
    }

    private void UpdateGem() {
        ImageChoicesViewer.Instance.SetGem();
    }
}
