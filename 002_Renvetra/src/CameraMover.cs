/*
 * Moves or shakes the scene camera with DOTween as a scene-wide single instance, tracking one
 * in-progress flag shared by both kinds of motion. The move methods tween the camera to an anchor
 * object over Constant.CAMERA_SPEED with an in-out circular ease, while ShakeCamera shakes its
 * position and raises OnShakeCompleted when done. The force methods finish and kill the running
 * tween only while the flag is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class CameraMover : MonoBehaviour
{
    // Reference Variable
    private static CameraMover _instance;
    public static CameraMover Instance
    {
        get { return _instance; }
    }

    // Serialize Variable
    public Camera Camera;
    public GameObject Left;
    public GameObject Right;
    public GameObject Center;

    public UnityAction OnShakeCompleted = delegate { };

    // Normal Variable
    private bool _isMoving;

    // Property
    public bool IsMoving
    {
        get { return _isMoving; }
    }

    // Method Unity
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // Method Custom
    public void MoveLeft()
    {
        Move(Left);
    }

    public void MoveRight()
    {
        Move(Right);
    }

    public void MoveCenter()
    {
        Move(Center);
    }

    public void ShakeCamera(float duration, Vector3 strength) {
        _isMoving = true;

        // After strength come vibrato 10, randomness 90 and snapping on; the completion handler
        // clears the flag and notifies listeners.
        Camera.DOShakePosition(duration, strength, 10, 90, true).OnComplete(ShakeComplete);
    }

    private void ShakeComplete() {
        _isMoving = false;

        OnShakeCompleted.Invoke();
    }

    private void Move(GameObject target)
    {
        _isMoving = true;
        this.Camera.transform.DOMove(target.transform.position, Constant.CAMERA_SPEED).SetEase(Ease.InOutCirc).OnComplete(MovementComplete);
    }

    private void MovementComplete() {
        _isMoving = false;
    }

    public void ForceComplete() {
        if (!_isMoving)
            return;

        // DOComplete(true) jumps to the end with callbacks, so MovementComplete clears the flag
        // before DOKill removes the tween.
        this.Camera.transform.DOComplete(true);
        this.Camera.transform.DOKill();
    }

    public void ForceCompleteShake() {
        if (!_isMoving)
            return;

        // Completing with callbacks runs ShakeComplete, so OnShakeCompleted still fires on a
        // forced finish.
        Camera.DOComplete(true);
        Camera.DOKill();
    }
}
