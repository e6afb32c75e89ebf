/*
 * Classifies a press and release as a left swipe, a right swipe or a plain stop by horizontal
 * pointer travel, and blocks a new drag for DragDelay seconds after each release.
 */
using UnityEngine;
using UnityEngine.Events;

public class SwipeListener : MonoBehaviour {

    private Vector3 _startPoint;

    public float MinDistance = 100f;
    public float DragDelay = 1.5f;
    private float _dragDelay;
    private bool _startDrag;

    public UnityAction OnDragStart = () => { };
    public UnityAction OnDragLeft = () => { };
    public UnityAction OnDragRight = () => { };
    public UnityAction OnDragStop = () => { };

    private void Update() {
        // Counts the cooldown down to zero without letting it go negative.
        if (_dragDelay > 0) {
            _dragDelay -= Time.deltaTime;
            if (_dragDelay < 0) {
                _dragDelay = 0;
            }
        }
    }

    public void StartDrag() {
        if (_dragDelay > 0)
            return;

        _startPoint = Input.mousePosition;
        _startDrag = true;
        OnDragStart();
    }

	public void StopDrag() {
        if (!_startDrag)
            return;
        
		// With MinDistance 100, a release 150 pixels to the right fires OnDragRight, and one 80
		// pixels away fires OnDragStop.
		if (Input.mousePosition.x - _startPoint.x > MinDistance) {
			Debug.Log("Drag RIGHT");
            OnDragRight();
		} else if (_startPoint.x - Input.mousePosition.x > MinDistance) {
            Debug.Log("Drag LEFT");
            OnDragLeft();
        } else {
            OnDragStop();
        }

        _startDrag = false;
        _dragDelay = DragDelay;
	}
}
