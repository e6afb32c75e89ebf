/*
 * Lets code without its own MonoBehaviour start coroutines. The first instance to wake registers
 * itself, and later instances remove their own component.
 */
using UnityEngine;
using System.Collections;

public class CoroutinePlayer : MonoBehaviour
{

    private static CoroutinePlayer _instance;
    public static CoroutinePlayer Instance
    {
        get { return _instance; }
    }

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
    /// Clears the reference only when the registered instance goes away, so a destroyed duplicate
    /// cannot unset it.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Playing coroutine.
    /// </summary>
    /// <param name="method">Method.</param>
    public Coroutine PlayCoroutine(IEnumerator method)
    {
        return StartCoroutine(method);
    }

}
