/*
 * Runs one UnityWebRequest on a throwaway GameObject. Create attaches the worker, and Start
 * launches the coroutine after Create has returned. Run waits for the request to finish, fires
 * OnCompleted, then destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Renvetra.Topaz.Unity.Utils {
  public class HttpRequestWorker : MonoBehaviour
  {
    public UnityEvent OnCompleted = new UnityEvent();
    private UnityWebRequest _www;

    public static HttpRequestWorker Create(UnityWebRequest www)
    {
      var obj = new GameObject("HttpWorker");
      var worker = obj.AddComponent<HttpRequestWorker>();

      worker._www = www;

      return worker;
    }

    // Start is called before the first frame update
    void Start()
    {
      StartCoroutine(Run());
    }

    IEnumerator Run()
    {
      yield return _www.Send();
      OnCompleted.Invoke();

      Destroy(this.gameObject);
    }
  }
}
