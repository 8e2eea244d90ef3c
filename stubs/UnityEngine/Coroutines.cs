// Stand-in for Unity's coroutine scheduler and yield instructions: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction,
// AsyncOperation; nested coroutines (yielding an IEnumerator or a Coroutine waits for it), and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal bool m_Running;
        internal int m_Wait;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal AsyncOperation m_WaitOp;
        internal Coroutine m_WaitChild;
        internal Coroutine m_NestedChild;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Yielding an instance of this class waits exactly one frame in this stub, because the
    /// scheduler has no case for it and treats it like any other unknown yield value; in Unity the
    /// coroutine resumes after the next FixedUpdate step, so it can resume zero, one or several
    /// times per frame depending on the physics rate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntil;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_WaitUntil; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    // An operation that finishes over frames. The stand-in's own parts (scene loading, web requests, bundles) finish it
    // through SetDone / SetProgress or by overriding Tick, which the runner calls once a frame until it is done.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        internal bool m_AllowSceneActivation = true;

        internal AsyncOperation()
        {
            Coroutines.Track(this);
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_IsDone ? 1f : m_Progress; }
        }

        /// <summary>
        /// This stub only stores the value and has nothing that reads it; in Unity the priority
        /// sets the order in which pending async operations run.
        /// </summary>
        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove { m_Completed -= value; }
        }

        private Action<AsyncOperation> m_Completed;

        internal void SetProgress(float p)
        {
            m_Progress = p;
        }

        internal void SetDone()
        {
            if (m_IsDone)
            {
                return;
            }
            m_IsDone = true;
            m_Progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null)
            {
                c(this);
            }
        }

        // Called once a frame (before coroutines resume) while not done.
        internal virtual void Tick()
        {
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        private const int WaitNone = 0;
        private const int WaitFrame = 1;
        private const int WaitTime = 2;
        private const int WaitEndOfFrame = 3;
        private const int WaitChild = 4;
        private const int WaitOp = 5;

        private static readonly List<Coroutine> s_All = new List<Coroutine>();
        private static readonly List<AsyncOperation> s_Ops = new List<AsyncOperation>();

        internal static void Clear()
        {
            foreach (Coroutine c in s_All)
            {
                c.m_Done = true;
            }
            s_All.Clear();
            s_Ops.Clear();
        }

        internal static void Track(AsyncOperation op)
        {
            s_Ops.Add(op);
        }

        internal static void TickOperations()
        {
            AsyncOperation[] ops = s_Ops.ToArray();
            foreach (AsyncOperation op in ops)
            {
                if (!op.m_IsDone)
                {
                    try
                    {
                        op.Tick();
                    }
                    catch (Exception e)
                    {
                        Lifecycle.Report(e);
                    }
                }
            }
            s_Ops.RemoveAll(o => o.m_IsDone);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            s_All.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            if (c.m_Done || c.m_Running)
            {
                return;
            }
            c.m_Running = true;
            try
            {
                while (true)
                {
                    c.m_Wait = WaitNone;
                    bool more;
                    try
                    {
                        more = c.m_Routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Lifecycle.Report(e);
                        more = false;
                    }
                    if (c.m_Done)
                    {
                        return;
                    }
                    if (!more)
                    {
                        c.m_Running = false;
                        Finish(c);
                        return;
                    }
                    object y = c.m_Routine.Current;
                    int frame = Time.frameCount;
                    if (y == null)
                    {
                        c.m_Wait = WaitFrame;
                        c.m_ResumeFrame = frame + 1;
                        return;
                    }
                    WaitForSeconds ws = y as WaitForSeconds;
                    if (ws != null)
                    {
                        c.m_Wait = WaitTime;
                        c.m_ResumeFrame = frame + 1;
                        c.m_ResumeTime = Time.time + ws.m_Seconds;
                        return;
                    }
                    if (y is WaitForEndOfFrame)
                    {
                        c.m_Wait = WaitEndOfFrame;
                        c.m_ResumeFrame = (World.InFrame && World.Phase < World.PhaseEndOfFrame) ? frame : frame + 1;
                        return;
                    }
                    Coroutine other = y as Coroutine;
                    if (other != null)
                    {
                        if (other.m_Done)
                        {
                            c.m_Wait = WaitFrame;
                            c.m_ResumeFrame = frame + 1;
                            return;
                        }
                        c.m_Wait = WaitChild;
                        c.m_WaitChild = other;
                        other.m_Waiters.Add(c);
                        return;
                    }
                    IEnumerator nested = y as IEnumerator;
                    if (nested != null)
                    {
                        Coroutine child = new Coroutine();
                        child.m_Owner = c.m_Owner;
                        child.m_Routine = nested;
                        s_All.Add(child);
                        c.m_NestedChild = child;
                        Step(child);
                        if (c.m_Done)
                        {
                            return;
                        }
                        if (child.m_Done)
                        {
                            c.m_NestedChild = null;
                            if (nested is CustomYieldInstruction)
                            {
                                // A wait instruction is looked at once a frame: one already over resumes on the next frame.
                                c.m_Wait = WaitFrame;
                                c.m_ResumeFrame = frame + 1;
                                return;
                            }
                            continue;
                        }
                        c.m_Wait = WaitChild;
                        c.m_WaitChild = child;
                        child.m_Waiters.Add(c);
                        return;
                    }
                    AsyncOperation op = y as AsyncOperation;
                    if (op != null)
                    {
                        c.m_Wait = WaitOp;
                        c.m_WaitOp = op;
                        c.m_ResumeFrame = frame + 1;
                        return;
                    }
                    c.m_Wait = WaitFrame;
                    c.m_ResumeFrame = frame + 1;
                    return;
                }
            }
            finally
            {
                c.m_Running = false;
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c.m_Done)
            {
                return;
            }
            c.m_Done = true;
            s_All.Remove(c);
            if (c.m_Waiters.Count == 0)
            {
                return;
            }
            Coroutine[] waiters = c.m_Waiters.ToArray();
            c.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done && w.m_WaitChild == c)
                {
                    w.m_WaitChild = null;
                    w.m_NestedChild = null;
                    w.m_Wait = WaitNone;
                    if (!w.m_Running)
                    {
                        Step(w);
                    }
                }
            }
        }

        private static void Kill(Coroutine c)
        {
            while (c != null && !c.m_Done)
            {
                c.m_Done = true;
                s_All.Remove(c);
                Coroutine nested = c.m_NestedChild;
                c.m_NestedChild = null;
                c = nested;
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c.m_Owner != owner || c.m_Done)
            {
                return;
            }
            Kill(c);
            ResumeWaiters(c);
        }

        private static void ResumeWaiters(Coroutine c)
        {
            Coroutine[] waiters = c.m_Waiters.ToArray();
            c.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.m_Done && w.m_WaitChild == c)
                {
                    w.m_WaitChild = null;
                    w.m_Wait = WaitFrame;
                    w.m_ResumeFrame = Time.frameCount + 1;
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Owner == owner && !c.m_Done && c.m_Routine == routine)
                {
                    Kill(c);
                    ResumeWaiters(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Owner == owner && !c.m_Done && c.m_MethodName != null && c.m_MethodName == methodName)
                {
                    Kill(c);
                    ResumeWaiters(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            bool any = false;
            foreach (Coroutine c in s_All)
            {
                if (c.m_Owner == owner)
                {
                    any = true;
                    break;
                }
            }
            if (!any)
            {
                return;
            }
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Owner == owner && !c.m_Done)
                {
                    Kill(c);
                    ResumeWaiters(c);
                }
            }
        }

        private static bool OwnerRuns(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return o != null && !o.m_Destroyed && o.m_GameObject != null && !o.m_GameObject.m_Destroyed && o.m_GameObject.activeInHierarchy;
        }

        // After Update: coroutines waiting a frame, for seconds or for an operation resume.
        internal static void Tick()
        {
            int frame = Time.frameCount;
            float now = Time.time;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Running)
                {
                    continue;
                }
                if (!OwnerRuns(c))
                {
                    Kill(c);
                    continue;
                }
                bool ready;
                switch (c.m_Wait)
                {
                    case WaitFrame:
                        ready = frame >= c.m_ResumeFrame;
                        break;
                    case WaitTime:
                        ready = frame >= c.m_ResumeFrame && now >= c.m_ResumeTime;
                        break;
                    case WaitOp:
                        ready = frame >= c.m_ResumeFrame && (c.m_WaitOp == null || c.m_WaitOp.isDone);
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                {
                    c.m_WaitOp = null;
                    Step(c);
                }
            }
        }

        internal static void EndOfFrame()
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Running || c.m_Wait != WaitEndOfFrame || frame < c.m_ResumeFrame)
                {
                    continue;
                }
                if (!OwnerRuns(c))
                {
                    Kill(c);
                    continue;
                }
                Step(c);
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Timer
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Due;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Timer> s_Timers = new List<Timer>();

        internal static void Clear()
        {
            s_Timers.Clear();
        }

        internal static void Add(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (owner.m_Destroyed)
            {
                return;
            }
            Timer t = new Timer();
            t.Owner = owner;
            t.Name = name;
            t.Due = Time.time + Math.Max(0f, time);
            t.Repeat = repeat;
            s_Timers.Add(t);
        }

        internal static void CancelAll(MonoBehaviour owner, string name)
        {
            foreach (Timer t in s_Timers)
            {
                if (t.Owner == owner && (name == null || t.Name == name))
                {
                    t.Cancelled = true;
                }
            }
            s_Timers.RemoveAll(t => t.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Timer t in s_Timers)
            {
                if (!t.Cancelled && t.Owner == owner && (name == null || t.Name == name))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Tick()
        {
            float now = Time.time;
            foreach (Timer t in s_Timers.ToArray())
            {
                if (t.Cancelled || now < t.Due)
                {
                    continue;
                }
                if (t.Owner.m_Destroyed)
                {
                    t.Cancelled = true;
                    continue;
                }
                if (t.Repeat > 0f)
                {
                    t.Due += t.Repeat;
                    if (t.Due < now)
                    {
                        t.Due = now + t.Repeat;
                    }
                }
                else
                {
                    t.Cancelled = true;
                }
                MethodInfo m = Lifecycle.Find(t.Owner.GetType(), t.Name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.Owner.GetType().Name + "." + t.Name + " couldn't be called.");
                    t.Cancelled = true;
                    continue;
                }
                try
                {
                    Lifecycle.Invoke(m, t.Owner, null);
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                }
            }
            s_Timers.RemoveAll(t => t.Cancelled);
        }
    }
}
