/*
 * Shows the end-of-chapter panel and forwards its continue and restart clicks to the matching
 * actions. ActivateNotif also stores the has_play flag and switches the next label to HOME on the
 * last chapter of a completed book.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndChapterViewer : MonoBehaviour {
    private static EndChapterViewer _instance;
    public static EndChapterViewer Instance {
        get { return _instance; }
    }

    public UnityAction OnContinueClicked = () => {};
    public UnityAction OnRestartClicked = () => {};

    public GameObject Container;
    public UILabel NextLabel;

    //--------------------------- MONO BEHAVIOUR ---------------------------//
    private void Awake() {
        if(_instance == null) {
            _instance = this;
        } else {
            Destroy(this);
        }   
    }

    private void OnDestroy() {
        if(_instance == this) {
            _instance = null;
        }
    }

    //--------------------------- PUBLIC ---------------------------//

    public void ActivateNotif() {
        LocalStorageRepository.SetInt("has_play", 1);
        // Stays 0 when the current chapter is not in the book's list.
        var currentChapter = 0;
        for(int i = 0; i < AssetsManager.Book.ChapterList.Count; i++) {
            if(AssetsManager.Chapter.Id == AssetsManager.Book.ChapterList[i].Id) {
                currentChapter = i;
                break;
            }
        }
        // For example, with 5 chapters and the current one at index 4, 4 + 1 >= 5, so a completed
        // book shows HOME. Otherwise the label is left as it was, never set back here.
        if(currentChapter + 1 >= AssetsManager.Book.ChapterList.Count && AssetsManager.Book.IsCompleted) {
            NextLabel.text = "HOME";
        }
        if(!Container.activeSelf) {
            Container.SetActive(true);
        }
    }

    public void DisableNotif() {
        if(Container.activeSelf) {
            Container.SetActive(false);
        }
    }

    public void ClickContinue() {
        OnContinueClicked();
    }

    public void ClickRestart() {
        OnRestartClicked();
    }
}
