/*
 * Registers this menu under MenuId with HomeUIViewer and EngineUIManager, when present, while the
 * object is enabled, and passes CloseMenu as its close callback; it removes the menu on disable.
 * OnOpened and OnClosed fire on enable and on disable.
 */
using UnityEngine;
using UnityEngine.Events;

public class MenuBackListener : MonoBehaviour {

	public string MenuId = "menu";

	public UnityAction OnOpened = () => { };
	public UnityAction OnClosed = () => { };

	public UIPlayTween CloseMenuTween;
	public UITweener CloseTweener;
	public UITweener OpenTweener;

	private bool _isClosing;

	private void CloseMenu() {
        // _isClosing stays set until OnDisable, so repeated close requests, or ones made while
        // either tween runs, are ignored.
        if (CloseMenuTween.gameObject.activeInHierarchy && !_isClosing && !CloseTweener.enabled && !OpenTweener.enabled) {
            _isClosing = true;
            CloseMenuTween.Play(true);
        }
    }
        
	private void OnEnable() {
		OpenMenu();
		OnOpened.Invoke();
	}

	private void OnDisable() {
        FlagCloseMenu();
        _isClosing = false;
	}

	private void OpenMenu() {
		if (HomeUIViewer.Instance != null)
			HomeUIViewer.Instance.AddOpenPopUp(MenuId, CloseMenu);
		if (EngineUIManager.Instance != null)
			EngineUIManager.Instance.AddOpenUI(MenuId, CloseMenu);
	}

	private void FlagCloseMenu() {
		if (HomeUIViewer.Instance != null)
			HomeUIViewer.Instance.RemoveUI(MenuId);
        if (EngineUIManager.Instance != null)
            EngineUIManager.Instance.RemoveUI(MenuId);

        OnClosed.Invoke();
	}
}
