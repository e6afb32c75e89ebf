using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One entry of the home pop-up queue. Its pop-up calls OnFinish when it is done; the queue that
/// starts the pop-up sets OnFinish to go on with the next entry.
/// </summary>
public class QueueItem : MonoBehaviour
{
    public UnityAction OnFinish = () => { };
}
