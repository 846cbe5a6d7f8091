// Stand-in for the Unity engine: coroutines, yield instructions and Invoke, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        // What the coroutine waits for: not before this frame, then until the condition holds.
        internal int m_minFrame;
        internal Func<bool> m_until;
        internal bool m_endOfFrame;
        internal Coroutine m_waitingOn;
        // A sub-coroutine made from a yielded IEnumerator stops with the coroutine that yielded it.
        internal Coroutine m_nestedIn;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Advance has no case for this type, so it resumes on the next frame like a null yield. Unity
    /// resumes it after the next FixedUpdate, and this frame loop has no fixed step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double m_until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
            // The deadline is set from the frame loop's stepped unscaled clock, not from real time
            // as Unity's realtimeSinceStartup is. It therefore passes as fast as Step advances
            // that clock.
            m_until = EngineHost.s_unscaledTime + time;
        }
        public override bool keepWaiting => EngineHost.s_unscaledTime < m_until - 1e-6;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        public bool isDone => m_done;
        public float progress => m_progress;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Stored and never read in this stub. In Unity, priority sets the order in which pending
        /// async operations run.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// A plain event: a handler added after the operation is done is never called. Unity calls
        /// a handler at once if it is added to an operation that is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void RaiseCompleted()
        {
            try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static partial class EngineHost
    {
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine nestedIn)
        {
            var co = new Coroutine { m_owner = owner, m_routine = routine, m_nestedIn = nestedIn };
            s_coroutines.Add(co);
            owner.m_coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            object current;
            try
            {
                if (!co.m_routine.MoveNext()) { Finish(co); return; }
                current = co.m_routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e, co.m_owner);
                Finish(co);
                return;
            }
            if (co.m_done) return;
            co.m_minFrame = s_frame + 1;
            co.m_until = null;
            co.m_endOfFrame = false;
            co.m_waitingOn = null;
            switch (current)
            {
                case WaitForSeconds w:
                    double until = s_time + w.m_Seconds;
                    co.m_until = () => s_time >= until - 1e-6;
                    break;
                case WaitForEndOfFrame _:
                    co.m_endOfFrame = true;
                    co.m_minFrame = s_inStep && !s_inEndOfFrame ? s_frame : s_frame + 1;
                    break;
                case CustomYieldInstruction c:
                    co.m_until = () => !c.keepWaiting;
                    break;
                case AsyncOperation op:
                    co.m_until = () => op.isDone;
                    break;
                case Coroutine other:
                    if (!other.m_done) { co.m_waitingOn = other; other.m_waiters.Add(co); }
                    break;
                case IEnumerator e:
                    // A nested routine runs as a sub-coroutine at once; this one waits for its end.
                    var child = StartCoroutine(co.m_owner, e, co);
                    if (!child.m_done && !co.m_done) { co.m_waitingOn = child; child.m_waiters.Add(co); }
                    break;
                // null and anything else: the next frame.
            }
        }

        static void Finish(Coroutine co)
        {
            if (co.m_done) return;
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
            foreach (var w in co.m_waiters.ToArray())
                if (!w.m_done && w.m_waitingOn == co)
                {
                    w.m_waitingOn = null;
                    Advance(w);
                }
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_done) return;
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
            var inner = co.m_waitingOn;
            if (inner != null && inner.m_nestedIn == co) StopCoroutine(inner);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in owner.m_coroutines.ToArray()) StopCoroutine(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_waitingOn != null || co.m_endOfFrame != endOfFrame || s_frame < co.m_minFrame) continue;
                if (co.m_owner.m_destroyed) { StopCoroutine(co); continue; }
                if (co.m_until != null)
                {
                    bool ready;
                    try { ready = co.m_until(); }
                    catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); continue; }
                    if (!ready) continue;
                }
                Advance(co);
            }
        }

        // ---- Invoke ----

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<Invocation> s_invokes = new List<Invocation>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) =>
            s_invokes.Add(new Invocation { owner = owner, method = method, due = s_time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in s_invokes)
                if (i.owner == owner && (method == null || i.method == method)) i.cancelled = true;
            s_invokes.RemoveAll(i => i.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            s_invokes.Exists(i => !i.cancelled && (object)i.owner == owner && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var inv in s_invokes.ToArray())
            {
                if (inv.cancelled || inv.due > s_time + 1e-6) continue;
                if (inv.owner.m_destroyed) { inv.cancelled = true; continue; }
                if (inv.repeat >= 0) inv.due += Math.Max(inv.repeat, 1e-4);
                else inv.cancelled = true;
                var m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    inv.cancelled = true;
                    continue;
                }
                try { m.Invoke(inv.owner, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception e) { Debug.LogException(e, inv.owner); }
            }
            s_invokes.RemoveAll(i => i.cancelled);
        }
    }
}
