/*
 * Owns the fixed pool of choice slots, hands out free ones, and tears them down after a choice.
 * Start wires each slot's click to DisableAll first and then to ChoiceUIListener.ChooseOption;
 * delegates run in subscription order, so the chosen index is recorded before the listener runs.
 * ClearAll waits for the chosen slot's out-animation to hide it, then re-enables clicks, moves the
 * slots back under ChoiceParent and raises OnChoiceHidden. When the timer runs out, the first slot
 * holding default data is clicked for the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChoiceViewer : MonoBehaviour {
    private static ChoiceViewer _instance;
    public static ChoiceViewer Instance {
        get { return _instance; }
    }

    public UnityAction OnChoiceHidden = () => {};

    public GameObject ChoiceParent;
    public UITable ChoiceTable;
    public ChoiceItem[] Items;
    public ChoiceTimer Timer;
    public ChoiceGemViewer GemVIewer;

    /// <summary>
    /// Index of the clicked slot, or -1 when none; set by DisableAll and reset at the end of
    /// DoClearAll.
    /// </summary>
    private int _chosenIndex = -1;

    private bool _isChoiceHidden;
    public bool IsChoiceHidden {
        get { return _isChoiceHidden; }
    }

    //--------------------------- MONO BEHAVIOUR ---------------------------//
    private void Awake() {
        if(_instance == null) {
            _instance = this;
            Timer.OnTimeUp += TimeUp;
        } else {
            Destroy(this);
        }   
    }

    private void OnDestroy() {
        if(_instance == this) {
            _instance = null;
            Timer.OnTimeUp -= TimeUp;
        }
    }

    private void Start() {
        for(int i = 0; i < Items.Length; i++) {
            Items[i].OnClearAll += ClearAll;
            Items[i].OnUnclickedOther += UnclickOther;
            Items[i].OnClicked += DisableAll;
            Items[i].OnClicked += ChoiceUIListener.Instance.ChooseOption;
        }
    }

    //--------------------------- PUBLIC ---------------------------//
    public void SetUpTimer(float time) {
        Timer.SetTime(time);
    }

    public ChoiceItem GetChoice() {
        for(int i = 0; i < Items.Length; i++) {
            // Returns the first free slot, or null when all are in use. Handing one out also marks
            // the choices as shown.
            if(Items[i].IsAvailable) {
                _isChoiceHidden = false;
                return Items[i];
            }
        }
        return null;
    }

    public void ClearAll() {
        Timer.DisableTimer();
        GemVIewer.DisableGem();
        StartCoroutine(DoClearAll());
    }

    private IEnumerator DoClearAll() {
        if(_chosenIndex >= 0 && _chosenIndex < Items.Length) {
            if(!Items[_chosenIndex].IsAvailable) {
                Items[_chosenIndex].ChangeState(false);
                Items[_chosenIndex].ClearSelected();
            }
        }

        for(int i = 0; i < Items.Length; i++) {
            if(!Items[i].IsAvailable && i != _chosenIndex) {
                Items[i].ChangeState(false);
                Items[i].Clear();
            }
        }

        // The wait ends at once if no slot was chosen or the index is out of range. Otherwise it
        // lasts until DoAnimOutSelected deactivates the chosen slot.
        yield return new WaitUntil(()=> _chosenIndex < 0 || _chosenIndex >= Items.Length || !Items[_chosenIndex].gameObject.activeSelf);

        for(int i = 0; i < Items.Length; i++) {
            Items[i].CanBeClicked = true;
            SetOriginalParent(Items[i]);
        }
        _chosenIndex = -1;
        _isChoiceHidden = true;
        OnChoiceHidden();
    }

    private void DisableAll(Choice data) {
        for(int i = 0; i < Items.Length; i++) {
            if(!Items[i].IsAvailable) {
                Items[i].CanBeClicked = false;
                // Matches by OptionText with no break, so when texts repeat, the last matching
                // slot becomes the chosen one.
                if(Items[i].Data.OptionText == data.OptionText) {
                    _chosenIndex = i;
                }
            }
        }
    }

    public void EnableAllButton() {
        for(int i = 0; i < Items.Length; i++) {
            if(!Items[i].IsAvailable) {
                Items[i].CanBeClicked = true;
            }
        }
    }

    public void UnclickOther(ChoiceItem exclude) {
        for(int i = 0; i < Items.Length; i++) {
            if(Items[i] != exclude) {
                Items[i].ChangeState(false);
            }
        }
    }

    public void SetOriginalParent(ChoiceItem item) {
        // SetParent with false keeps the slot's local position, rotation and scale instead of its
        // world placement. The check skips slots that already sit under ChoiceParent.
        if(item.Parent == null || item.Parent != ChoiceParent) {
            item.Parent = ChoiceParent;
            item.transform.SetParent(ChoiceParent.transform, false);
        }
    }

    public void SetParent(GameObject parent, ChoiceItem item) {
        if(item.Parent == null || item.Parent != parent) {
            item.Parent = parent;
            item.transform.SetParent(parent.transform, false);
        }
    }

    public void TimeUp() {
        for(int i = 0; i < Items.Length; i++) {
            if(Items[i].Data != null) {
                // Data is checked for null first because free slots have their data cleared.
                if(Items[i].Data.IsDefault) {
                    Items[i].ForceClick();
                    break;
                }
            }
        }
    }

    public void SetFastForward(bool fastForward) {
        for(int i = 0; i < Items.Length; i++) {
            Items[i].SetFastForward(fastForward);
        }
    }

    public void RearrangeTable() {
        if(ChoiceTable != null) {
            StartCoroutine(WaitRearrange());
        }
    }

    private IEnumerator WaitRearrange() {
        // Repositions after a fixed 0.3 second delay; while ChoiceTable is null, RearrangeTable
        // does nothing.
        yield return new WaitForSeconds(0.3f);
        ChoiceTable.Reposition();
    }
}
