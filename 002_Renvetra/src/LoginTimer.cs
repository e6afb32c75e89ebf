/*
 * Keeps one countdown that persists across scene loads. StartCounter sets the seconds and starts
 * it, Update subtracts frame time, and at zero or below it stops and invokes OnTimerEnd once.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoginTimer : MonoBehaviour
{
    public UnityAction OnTimerEnd = () => { };
    private static LoginTimer _instance;
    private float _timer;
    private bool _isCounting;

    public static LoginTimer Instance {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void StartCounter(float timer)
    {
        _timer = timer;
        _isCounting = true;
    }

    private void Update()
    {
        if (_isCounting) {
            _timer -= Time.deltaTime;
            // The overshoot is kept, so GetTime can return a negative value: 0.1 seconds left
            // minus a 0.3-second frame gives -0.2.
            if (_timer <= 0) {
                _isCounting = false;
                OnTimerEnd.Invoke();
            }
        }
    }

    public float GetTime()
    {
        return _timer;
    }
}
