using System;
using System.Collections;
using UnityEngine;

namespace Renvetra.Topaz.Unity.Utils {
  public class TopazCron : MonoBehaviour
  {

    void Start()
    {
      // Prevent this game object from being destroyed when change scene
      DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The secondDelay wait comes before every call that isn't made on start. A negative
    /// repeatCount never reaches zero, so the function keeps repeating until DestroyCron. Example:
    /// delay 2, repeatCount 3, no call on start: the function runs at 2, 4 and 6 seconds.
    /// </summary>
    public Coroutine CreateCron(Action function, int secondDelay, int repeatCount, bool isCallOnStart)
    {
      return StartCoroutine(CronRunner(function, secondDelay, repeatCount, isCallOnStart));
    }

    /// <summary>
    /// A null routine is ignored.
    /// </summary>
    public void DestroyCron(Coroutine routine)
    {
      if (routine != null)
      {
        StopCoroutine(routine);
      }
    }

    /// <summary>
    /// Each repeat recurses instead of looping, adding one nested coroutine level.
    /// </summary>
    IEnumerator CronRunner(Action function, int secondDelay, int repeatCount, bool isCallOnStart)
    {
      if (isCallOnStart)
      {
        function();
        if (repeatCount > 0)
        {
          repeatCount--;
        }
      }

      if (repeatCount != 0)
      {
        // Making the worker waiting for the delay time
        yield return new WaitForSeconds(secondDelay);
        // Calling the passed function
        function();
        if (repeatCount > 0)
        {
          repeatCount--;
        }

        if (repeatCount != 0)
        {
          // Recalling the CronRunner to complete the do while loop
          yield return CronRunner(function, secondDelay, repeatCount, false);
        }
      }
    }
  }
}
