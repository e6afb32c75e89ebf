/*
 * Counts down a choice timer each frame, shows the remaining share as a sprite fill, and raises
 * OnTimeUp once when time runs out.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChoiceTimer : MonoBehaviour {
    public UnityAction OnTimeUp = () => {};

    public UISprite TimerFill;
    public GameObject Container;

    private float _maxTimes;
    private float _times;
    private bool _isCounting;

    public void SetTime(float time) {
        _maxTimes = time;
        _times = time;
        _isCounting = true;
        if(!Container.activeSelf) {
            Container.SetActive(true);
        }
    }

    private void Update() {
        // A time of zero or less never counts down, so OnTimeUp is not raised for it.
        if(_isCounting && _times > 0) {
            _times -= Time.deltaTime;
            SetTimer();
            if(_times <= 0) {
                _isCounting = false;
                OnTimeUp();
            }
        }
    }

    private void SetTimer() {
        if (_maxTimes <= 0) {
            return;
        }
        // For example, a max of 10 with 2.5 seconds elapsed gives 7.5 / 10 = 0.75 fill.
        TimerFill.fillAmount = _times / _maxTimes;
    }

    public void DisableTimer() {
        _isCounting = false;
        if(Container.activeSelf) {
            Container.SetActive(false);
        }
    }
}
