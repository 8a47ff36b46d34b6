// Stand-in for Unity's coroutines, yield instructions and Invoke, written for this project from Unity's documented behaviour; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Yield instructions

    /// <summary>Base of the values a coroutine can yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits for pSeconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _Seconds;

        public WaitForSeconds(float pSeconds)
        {
            _Seconds = pSeconds;
        }
    }

    /// <summary>Waits for pTime seconds of unscaled time.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float pTime)
        {
            waitTime = pTime;
        }
    }

    /// <summary>Waits for the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine. Yielding it from another coroutine waits for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum EWait
        {
            Frame,
            Scaled,
            Unscaled,
            EndOfFrame,
            Coroutine
        }

        internal MonoBehaviour _Owner;
        internal IEnumerator _Routine;
        internal bool _Done;
        internal EWait _Wait;
        internal int _Frame;
        internal double _Until;
        internal readonly List<Coroutine> _Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    #endregion

    /// <summary>Runs coroutines and Invoke timers for the frame loop.</summary>
    internal static class Scheduler
    {
        #region Fields

        private const double EPSILON = 1e-6;

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly List<(MonoBehaviour Owner, string Method, double Until)> s_Invokes = new List<(MonoBehaviour, string, double)>();

        #endregion

        #region Coroutines

        internal static Coroutine Start(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            Coroutine lCoroutine = new Coroutine { _Owner = pOwner, _Routine = pRoutine };
            s_Running.Add(lCoroutine);
            Advance(lCoroutine);
            return lCoroutine;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine pCoroutine)
        {
            while (!pCoroutine._Done)
            {
                bool lMoved;
                try
                {
                    lMoved = pCoroutine._Routine.MoveNext();
                }
                catch (Exception lException)
                {
                    Debug.LogException(lException);
                    lMoved = false;
                }
                if (pCoroutine._Done) return;
                if (!lMoved)
                {
                    Finish(pCoroutine);
                    return;
                }
                pCoroutine._Frame = Engine.FrameCount;
                switch (pCoroutine._Routine.Current)
                {
                    case WaitForSeconds lWait:
                        pCoroutine._Wait = Coroutine.EWait.Scaled;
                        pCoroutine._Until = Time.s_Time + lWait._Seconds;
                        return;
                    case WaitForSecondsRealtime lWait:
                        pCoroutine._Wait = Coroutine.EWait.Unscaled;
                        pCoroutine._Until = Time.s_Unscaled + lWait.waitTime;
                        return;
                    case WaitForEndOfFrame:
                        pCoroutine._Wait = Coroutine.EWait.EndOfFrame;
                        if (!Engine.s_BeforeEndOfFrame) pCoroutine._Frame++;
                        return;
                    case Coroutine lOther:
                        if (lOther._Done) continue;
                        pCoroutine._Wait = Coroutine.EWait.Coroutine;
                        lOther._Waiters.Add(pCoroutine);
                        return;
                    case IEnumerator lNested:
                        Coroutine lChild = Start(pCoroutine._Owner, lNested);
                        if (lChild._Done) continue;
                        pCoroutine._Wait = Coroutine.EWait.Coroutine;
                        lChild._Waiters.Add(pCoroutine);
                        return;
                    default:
                        pCoroutine._Wait = Coroutine.EWait.Frame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine pCoroutine)
        {
            Stop(pCoroutine);
            foreach (Coroutine lWaiter in pCoroutine._Waiters)
            {
                if (!lWaiter._Done && lWaiter._Wait == Coroutine.EWait.Coroutine) Advance(lWaiter);
            }
        }

        internal static void Stop(Coroutine pCoroutine)
        {
            pCoroutine._Done = true;
            s_Running.Remove(pCoroutine);
        }

        internal static void StopAll(MonoBehaviour pOwner)
        {
            foreach (Coroutine lCoroutine in s_Running.ToArray())
            {
                if (ReferenceEquals(lCoroutine._Owner, pOwner)) Stop(lCoroutine);
            }
        }

        /// <summary>Frame stage: resumes coroutines waiting for a frame or for time.</summary>
        internal static void RunFrame()
        {
            foreach (Coroutine lCoroutine in s_Running.ToArray())
            {
                if (lCoroutine._Done || lCoroutine._Frame >= Engine.FrameCount) continue;
                bool lReady = lCoroutine._Wait == Coroutine.EWait.Frame
                    || (lCoroutine._Wait == Coroutine.EWait.Scaled && Time.s_Time + EPSILON >= lCoroutine._Until)
                    || (lCoroutine._Wait == Coroutine.EWait.Unscaled && Time.s_Unscaled + EPSILON >= lCoroutine._Until);
                if (lReady) Advance(lCoroutine);
            }
        }

        /// <summary>End-of-frame stage: resumes coroutines waiting for WaitForEndOfFrame.</summary>
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine lCoroutine in s_Running.ToArray())
            {
                if (!lCoroutine._Done && lCoroutine._Wait == Coroutine.EWait.EndOfFrame && lCoroutine._Frame <= Engine.FrameCount) Advance(lCoroutine);
            }
        }

        #endregion

        #region Invoke

        internal static void Invoke(MonoBehaviour pOwner, string pMethod, float pTime) => s_Invokes.Add((pOwner, pMethod, Time.s_Time + pTime));

        internal static bool IsInvoking(MonoBehaviour pOwner, string pMethod) =>
            s_Invokes.Exists(i => ReferenceEquals(i.Owner, pOwner) && (pMethod == null || i.Method == pMethod));

        internal static void CancelInvoke(MonoBehaviour pOwner, string pMethod) =>
            s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, pOwner) && (pMethod == null || i.Method == pMethod));

        /// <summary>Invoke stage: calls every due method by name, in the order they were scheduled.</summary>
        internal static void RunInvokes()
        {
            foreach (var lInvoke in s_Invokes.ToArray())
            {
                if (Time.s_Time + EPSILON < lInvoke.Until || !s_Invokes.Remove(lInvoke)) continue;
                if (Object.IsAlive(lInvoke.Owner))
                {
                    if (!Engine.Call(lInvoke.Owner, lInvoke.Method))
                    {
                        Debug.LogError("Trying to Invoke method: " + lInvoke.Owner.GetType().Name + "." + lInvoke.Method + " couldn't be called.");
                    }
                }
            }
        }

        #endregion

        internal static void Reset()
        {
            foreach (Coroutine lCoroutine in s_Running) lCoroutine._Done = true;
            s_Running.Clear();
            s_Invokes.Clear();
        }
    }
}
