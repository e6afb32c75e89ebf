using UnityEngine;
using System.Collections;

/// <summary>
/// Pauses the story for a timed wait, or moves on at once when fast-forward is on.
/// </summary>
public class WaitListener : MonoBehaviour
{
    #region Singleton

    private static WaitListener _instance;
    public static WaitListener Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Updated by the controller's fast-forward event; false until that event first fires.
    /// </summary>
    private bool _isFastForwarded;

    /// <summary>
    /// Initiate the instance
    /// </summary>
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

    /// <summary>
    /// Nullify the instance in OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Setup the delegate
    /// </summary>
    public void SetUpDelegate()
    {
        VisnovController.Instance.OnWaitExecuted += DoWait;
        VisnovController.Instance.OnFastForwarded += SetFastForward;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetDelegate()
    {
        VisnovController.Instance.OnWaitExecuted -= DoWait;
        VisnovController.Instance.OnFastForwarded -= SetFastForward;
    }

    /// <summary>
    /// Setup the delegate
    /// </summary>
    public void SetSkipEvent()
    {
        VisnovController.Instance.OnWaitExecuted += SkipWait;
    }

    /// <summary>
    /// Unset the delegate
    /// </summary>
    public void UnsetSkipEvent()
    {
        VisnovController.Instance.OnWaitExecuted -= SkipWait;
    }

    /// <summary>
    /// Setup Visual from the input data
    /// </summary>
    /// <param name="data">The input data</param>
    private void DoWait(Wait data)
    {
        // Read when the wait starts only, so turning fast-forward on during a wait does not cut it
        // short.
        if (_isFastForwarded)
        {
            VisnovController.Instance.PlayNextCommand();
        }
        else
        {
            StartCoroutine(FinishWait(data.Delay));
        }        
    }

    private IEnumerator FinishWait(float delay)
    {
        // Uses scaled time, so a time scale of zero holds the wait indefinitely.
        yield return new WaitForSeconds(delay);
        VisnovController.Instance.PlayNextCommand();
    }

    private void SetFastForward(bool isFastForward)
    {
        _isFastForwarded = isFastForward;
    }

    private void SkipWait(Wait data)
    {
        // The skip event ignores the delay and the fast-forward flag and advances right away.
        VisnovController.Instance.PlayNextCommand();
    }
}
