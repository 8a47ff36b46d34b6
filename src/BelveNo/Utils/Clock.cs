/*
 * Runs an action after a delay on a host MonoBehaviour's coroutine, then can flip the host
 * object's active state and destroy it. Each public overload passes its arguments to one of two
 * coroutines. The single-shot coroutine waits once, and the other waits and invokes in a loop
 * while pIsRecursive is true. The params overloads start one coroutine per action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelveNo.Utils
{
    public class Clock
    {
        public static void LaunchAfter(MonoBehaviour pHost, Action pAction, float pTime = 1f, bool pToggleSetActiveAfter = false, bool pDestroyAfter = false)
        {
            // A null host starts nothing and raises no error.
            if (pHost == null)
            {
                return;
            }

            pHost.StartCoroutine(InvokeAfterCoroutine(pHost, pAction, pTime, pToggleSetActiveAfter, pDestroyAfter));
        }
        public static void LaunchAfter(MonoBehaviour pHost, Action pAction, bool pIsRecursive = false, float pTime = 1f, bool pToggleSetActiveAfter = false, bool pDestroyAfter = false)
        {
            if (pHost == null)
            {
                return;
            }

            pHost.StartCoroutine(InvokeAfterCoroutine(pHost, pAction, pTime, pIsRecursive, pToggleSetActiveAfter, pDestroyAfter));
        }

        /// <summary>
        /// Each action gets its own coroutine, so the toggle and destroy options run once per
        /// action.
        /// </summary>
        public static void LaunchAfter(MonoBehaviour pHost, float pTime = 1f, bool pToggleSetActiveAfter = false, bool pDestroyAfter = false, params Action[] pActions)
        {
            foreach (var item in pActions)
            {
                LaunchAfter(pHost, item, pTime, pToggleSetActiveAfter, pDestroyAfter);
            }
        }
        public static void LaunchAfter(MonoBehaviour pHost, bool pIsRecursive = false, float pTime = 1f, bool pToggleSetActiveAfter = false, bool pDestroyAfter = false, params Action[] pActions)
        {
            foreach (var item in pActions)
            {
                LaunchAfter(pHost, item, pIsRecursive, pTime, pToggleSetActiveAfter, pDestroyAfter);
            }
        }

        private static IEnumerator InvokeAfterCoroutine(MonoBehaviour pHost, Action pAction, float pTime, bool pIsRecursive, bool pToggleSetActiveAfter, bool pDestroyAfter)
        {
            // With pIsRecursive true this loop never exits. The action repeats every pTime seconds
            // until the host stops its coroutines, and the toggle and destroy steps below are
            // never reached.
            do
            {
                yield return new WaitForSeconds(pTime);
                // A null action is skipped, but the wait and the later steps still happen.
                pAction?.Invoke();
            } while (pIsRecursive);

            if (pToggleSetActiveAfter)
            {
                pHost.gameObject.SetActive(!pHost.gameObject.activeSelf);
            }
            if (pDestroyAfter)
            {
                GameObject.Destroy(pHost.gameObject);
            }
        }

        private static IEnumerator InvokeAfterCoroutine(MonoBehaviour pHost, Action pAction, float pTime, bool pToggleSetActiveAfter, bool pDestroyAfter)
        {
            yield return new WaitForSeconds(pTime);
            pAction?.Invoke();

            if (pToggleSetActiveAfter)
            {
                pHost.gameObject.SetActive(!pHost.gameObject.activeSelf);
            }
            if (pDestroyAfter)
            {
                GameObject.Destroy(pHost.gameObject);
            }
        }
    }
}
