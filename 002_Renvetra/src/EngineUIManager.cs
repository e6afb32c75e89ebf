/*
 * Tracks open menus as a stack keyed by id and routes the Escape key. With nothing open, Escape
 * raises OnBackClicked; otherwise it runs the close action of the most recently added menu.
 * Closing only calls that action, and an entry leaves the stack only when RemoveUI is called with
 * its id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EngineUIManager : MonoBehaviour {
    private static EngineUIManager _instance;
    public static EngineUIManager Instance {
        get { return _instance; }
    }

    public UnityAction OnBackClicked = () => {};

    private List<GeneralUIData> _openedUI = new List<GeneralUIData>();
    private Dictionary<string, int> _uiList = new Dictionary<string, int>();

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

    private void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(_openedUI.Count == 0) {
                OnBackClicked();
            } else {
                CloseLastUI();
            }
        }
    }

    //--------------------------- PUBLIC ---------------------------//
    public bool IsMenuOpened() {
        return _openedUI.Count > 0;
    }

    /// <summary>
    /// Needs at least one open entry; Update calls it only when the list is non-empty.
    /// </summary>
    public void CloseLastUI() {
        _openedUI[_openedUI.Count - 1].OnClose();
    }

    public void AddOpenUI(string id, UnityAction closeAction) {
        // A duplicate id is ignored, so a menu keeps its first position and its first close
        // action.
        if(_uiList.ContainsKey(id)) {
            return;
        } 

        _openedUI.Add(new GeneralUIData(id, closeAction));
        _uiList.Add(id, _openedUI.Count-1);
    }

    public void RemoveUI(string id) {
        if(_uiList.ContainsKey(id)) {
            RemoveFromList(id);
            _uiList.Remove(id);
        }
    }

    //--------------------------- PRIVATE ---------------------------//
    private void RemoveFromList(string id) {
        // Finds the entry by scanning for its id, not through the index stored in _uiList.
        for(int i = 0; i < _openedUI.Count; i++) {
            if(id == _openedUI[i].Id) {
                _openedUI.RemoveAt(i);
                break;
            }
        }
    }
}
