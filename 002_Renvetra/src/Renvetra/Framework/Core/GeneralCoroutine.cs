/*
 * Static helpers for delayed or deferred callbacks. Each one forwards to an internal persistent
 * MonoBehaviour singleton that owns and runs every coroutine, so callers need no component of
 * their own. Each helper returns the Coroutine handle, which StopCoroutine accepts to cancel the
 * callback before it fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Renvetra.Framework.Core
{
    public static class GeneralCoroutine
    {
        public static void StopCoroutine(Coroutine routine)
        {
            CoroutineHelper.Instance.StopCoroutine(routine);
        }
        public static Coroutine WaitForSeconds(float time, Action Callback, bool isRealtime = true)
        {
            return CoroutineHelper.Instance.WaitForSeconds(time, Callback, isRealtime);
        }

        public static Coroutine CallNextFrame(Action Callback)
        {
            return CoroutineHelper.Instance.CallNextFrame(Callback);
        }

        public static Coroutine AsyncProcess(List<Action> Process, Action Callback)
        {
            return CoroutineHelper.Instance.AsyncProcess(Process, Callback);
        }

        public static Coroutine WaitUntilReady(Func<bool> isReadyFunction, Action Callback)
        {
            return CoroutineHelper.Instance.WaitUntilReady(isReadyFunction, Callback);
        }
    }

    internal class CoroutineHelper : Pattern.PersistentSingletonBehaviour<CoroutineHelper>
    {
        public CoroutineHelper()
        {

        }

        /// <summary>
        /// By default the wait uses unscaled real time, so pausing through Time.timeScale does not
        /// delay the callback; passing false follows scaled time instead.
        /// </summary>
        public Coroutine WaitForSeconds(float time, Action Callback, bool isRealtime = true)
        {
            return base.StartCoroutine(WaitForSecond(time, Callback, isRealtime));
        }

        private IEnumerator WaitForSecond(float time, Action Callback, bool isRealTime)
        {
            if (isRealTime)
            {
                yield return new WaitForSecondsRealtime(time);
            }
            else
            {
                yield return new WaitForSeconds(time);
            }

            Callback();
        }

        public Coroutine CallNextFrame(Action Callback)
        {
            return base.StartCoroutine(DelayTillNextFrame(Callback));
        }

        private IEnumerator DelayTillNextFrame(Action Callback)
        {
            yield return null;
            Callback();
        }

        public Coroutine AsyncProcess(List<Action> Process, Action Callback)
        {
            return base.StartCoroutine(DoAsync(Process, Callback));
        }

        /// <summary>
        /// Every process runs synchronously in the starting frame, before the first yield; only the
        /// callback is pushed to the next frame.
        /// </summary>
        private IEnumerator DoAsync(List<Action> Process, Action Callback)
        {
            foreach (Action process in Process)
            {
                process();
            }

            yield return null;

            Callback();
        }

        /// <summary>
        /// The checker is evaluated once here. If it is already true, polling is skipped and the
        /// callback is deferred one frame, so the callback never runs inside this call.
        /// </summary>
        public Coroutine WaitUntilReady(Func<bool> Checker, Action Callback)
        {
            if (Checker())
            {
                return CallNextFrame(Callback);
            }
            else
            {
                return base.StartCoroutine(WaitTillReady(Checker, Callback));
            }
        }

        private IEnumerator WaitTillReady(Func<bool> Checker, Action Callback)
        {
            // WaitUntil polls the checker once per frame, and the extra yield delays the callback
            // one more frame after the checker turns true.
            yield return new WaitUntil(Checker);
            yield return null;
            Callback();
        }
    }
}
