/*
 * Adds scaled frame time while running: StartCount sets a start value and runs, StopCount pauses
 * and keeps the value, and ResetTimer pauses and sets it to zero.
 */
using UnityEngine;

public class SessionTimer : MonoBehaviour {
    private float _time = 0f;
    public float Timer {
        get { return _time; }
    }

    private bool _hasStart = false;

    private void Update () {
        if (_hasStart) {
            _time += Time.deltaTime;
        }
    }

    private void OnDestroy () {
        
    }

    public void StartCount (float startTime) {
        _time = startTime;
        _hasStart = true;
    }

    public void StopCount () {
        _hasStart = false;
    }

    public void ResetTimer () {
        _hasStart = false;
        _time = 0f;
    }
}
