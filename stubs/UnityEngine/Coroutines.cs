// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine): Coroutine, YieldInstruction,
// WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil,
// WaitWhile, AsyncOperation; and MonoBehaviour.Invoke/InvokeRepeating. Driven by EngineLoop.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        internal int m_kind;            // see Coroutines.K*
        internal object m_waitObj;
        internal float m_until;
        internal int m_frame;
        internal List<Coroutine> m_waiters;
        internal Coroutine m_nestedIn;   // started for `yield return <IEnumerator>` of this coroutine

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// No case in SetWait matches this type, so in this stub a coroutine that yields it falls to
    /// the default case and resumes after the next frame's Update. Unity resumes it after the next
    /// FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_until;
                if (!wait) m_until = -1f;
                return wait;
            }
        }
        public override void Reset() { m_until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;
        internal bool m_allowSceneActivation = true;
        Action<AsyncOperation> m_completed;

        public bool isDone => m_isDone;
        public float progress => m_progress;
        /// <summary>
        /// Nothing in this class uses the value, unlike Unity, which uses it to order pending
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get => m_allowSceneActivation; set => m_allowSceneActivation = value; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone) value(this); else m_completed += value;
            }
            remove => m_completed -= value;
        }

        internal void Complete()
        {
            if (m_isDone) return;
            m_progress = 1f;
            m_isDone = true;
            var c = m_completed;
            m_completed = null;
            if (c != null)
            {
                try { c(this); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class Coroutines
    {
        const int KNextFrame = 0, KSeconds = 1, KCustom = 2, KEndOfFrame = 3, KCoroutine = 4;

        static readonly List<Coroutine> s_running = new List<Coroutine>();

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
            internal bool cancelled;
        }

        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void Reset()
        {
            s_running.Clear();
            s_invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.m_done) return;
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
            if (co.m_done) return;   // stopped from inside
            SetWait(co, current);
        }

        static void SetWait(Coroutine co, object y)
        {
            co.m_waitObj = null;
            switch (y)
            {
                case null:
                    co.m_kind = KNextFrame; co.m_frame = Time.frameCount; break;
                case WaitForSeconds ws:
                    co.m_kind = KSeconds; co.m_until = Time.time + ws.m_Seconds; break;
                case WaitForEndOfFrame _:
                    co.m_kind = KEndOfFrame; break;
                case Coroutine inner:
                    WaitFor(co, inner); break;
                case AsyncOperation op:
                    co.m_kind = KCustom; co.m_waitObj = op; break;
                case CustomYieldInstruction cy:
                    co.m_kind = KCustom; co.m_waitObj = cy; break;
                case IEnumerator nested:
                    var sub = new Coroutine { m_owner = co.m_owner, m_routine = nested, m_nestedIn = co };
                    s_running.Add(sub);
                    Step(sub);
                    WaitFor(co, sub);
                    break;
                default:
                    co.m_kind = KNextFrame; co.m_frame = Time.frameCount; break;
            }
        }

        static void WaitFor(Coroutine co, Coroutine inner)
        {
            if (inner.m_done) { co.m_kind = KNextFrame; co.m_frame = Time.frameCount; return; }
            co.m_kind = KCoroutine;
            co.m_waitObj = inner;
            (inner.m_waiters ??= new List<Coroutine>()).Add(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            var waiters = co.m_waiters;
            co.m_waiters = null;
            if (waiters == null) return;
            foreach (var w in waiters)
                if (!w.m_done && w.m_kind == KCoroutine && w.m_waitObj == co) Step(w);
        }

        static bool KeepWaiting(Coroutine co)
        {
            switch (co.m_waitObj)
            {
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction cy:
                    try { return cy.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e, co.m_owner); co.m_done = true; return true; }
                default: return false;
            }
        }

        // after Update: yield null, WaitForSeconds, custom instructions; then the due Invokes
        internal static void RunAfterUpdate()
        {
            foreach (var co in s_running.ToArray())
            {
                if (co.m_done) continue;
                bool resume = co.m_kind == KNextFrame && co.m_frame < Time.frameCount
                              || co.m_kind == KSeconds && Time.time >= co.m_until
                              || co.m_kind == KCustom && !KeepWaiting(co);
                if (resume && !co.m_done) Step(co);
            }
            s_running.RemoveAll(c => c.m_done);
            RunInvokes();
        }

        internal static void RunEndOfFrame()
        {
            foreach (var co in s_running.ToArray())
                if (!co.m_done && co.m_kind == KEndOfFrame) Step(co);
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            bool any = false;
            foreach (var co in s_running.ToArray())
                if (!co.m_done && co.m_owner == (object)owner && match(co)) { co.m_done = true; any = true; }
            // a nested enumerator stops with the coroutine that yielded it
            while (any)
            {
                any = false;
                foreach (var co in s_running)
                    if (!co.m_done && co.m_nestedIn != null && co.m_nestedIn.m_done && co.m_nestedIn.m_waitObj == co) { co.m_done = true; any = true; }
            }
        }

        internal static void StopAllOf(MonoBehaviour owner) => Stop(owner, c => true);

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (owner.m_destroyed) return;
            s_invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var e in s_invokes)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
            s_invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in s_invokes)
                if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_destroyed) { e.cancelled = true; continue; }
                if (Time.time < e.due) continue;
                if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
                if (!e.owner.m_gameObject.activeInHierarchy) continue;
                var m = Engine.FindMethod(e.owner.GetType(), e.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); e.cancelled = true; continue; }
                Engine.Call(e.owner, m);
            }
            s_invokes.RemoveAll(e => e.cancelled);
        }
    }
}
