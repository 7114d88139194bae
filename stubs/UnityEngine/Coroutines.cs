// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine, not rebuilt): nested IEnumerators,
// null (next frame), WaitForSeconds(Realtime), WaitForEndOfFrame, WaitUntil/WaitWhile, yield on another Coroutine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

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

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Unity's WaitUntil takes its predicate in a constructor; this stub has none, so m_predicate
    /// is left null.
    /// </summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly System.Func<bool> m_predicate;

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    /// <summary>
    /// Unity's WaitWhile takes its predicate in a constructor; this stub has none, so m_predicate
    /// is left null.
    /// </summary>
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly System.Func<bool> m_predicate;

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }

    /// <summary>
    /// Unity's WaitForSecondsRealtime takes the time in its constructor; here only the
    /// parameterless one exists and waitTime must be set.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_until = -1f;

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f)
                {
                    m_until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < m_until)
                {
                    return true;
                }
                m_until = -1f;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            Running,
            NextFrame,
            Seconds,
            EndOfFrame,
            OtherCoroutine,
            Done
        }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal WaitKind m_wait = WaitKind.Running;
        internal int m_waitFrame;
        internal float m_waitUntil;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }

        internal bool IsDone
        {
            get { return m_wait == WaitKind.Done; }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            c.m_methodName = methodName;
            c.m_stack.Push(routine);
            s_running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until its next yield, then records what it waits for.
        internal static void Step(Coroutine c)
        {
            c.m_wait = Coroutine.WaitKind.Running;
            while (true)
            {
                if (c.m_owner.m_destroyed || c.IsDone)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    EngineLoop.ReportException(e);
                    Finish(c);
                    return;
                }
                if (c.IsDone)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                c.m_waitFrame = Time.frameCount;
                // Unity resumes WaitForFixedUpdate after the next physics step; with no
                // FixedUpdate here it simply waits one frame, like null.
                if (current == null || current is WaitForFixedUpdate || current is AsyncOperation)
                {
                    c.m_wait = Coroutine.WaitKind.NextFrame;
                    return;
                }
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    c.m_wait = Coroutine.WaitKind.Seconds;
                    c.m_waitUntil = Time.time + seconds.m_seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    c.m_wait = Coroutine.WaitKind.EndOfFrame;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other.IsDone)
                    {
                        c.m_wait = Coroutine.WaitKind.NextFrame;
                    }
                    else
                    {
                        c.m_wait = Coroutine.WaitKind.OtherCoroutine;
                        other.m_waiters.Add(c);
                    }
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                c.m_wait = Coroutine.WaitKind.NextFrame;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c.IsDone)
            {
                return;
            }
            c.m_wait = Coroutine.WaitKind.Done;
            c.m_stack.Clear();
            s_running.Remove(c);
            Coroutine[] waiters = c.m_waiters.ToArray();
            c.m_waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_wait == Coroutine.WaitKind.OtherCoroutine)
                {
                    Step(w);
                }
            }
        }

        // The per-frame resume after Update (endOfFrame false) or at the end of the frame (true).
        internal static void Resume(bool endOfFrame)
        {
            Coroutine[] snapshot = s_running.ToArray();
            int frame = Time.frameCount;
            foreach (Coroutine c in snapshot)
            {
                if (c.IsDone)
                {
                    continue;
                }
                if (c.m_owner.m_destroyed)
                {
                    Finish(c);
                    continue;
                }
                bool due;
                if (endOfFrame)
                {
                    due = c.m_wait == Coroutine.WaitKind.EndOfFrame;
                }
                else if (c.m_wait == Coroutine.WaitKind.NextFrame)
                {
                    due = c.m_waitFrame < frame;
                }
                else if (c.m_wait == Coroutine.WaitKind.Seconds)
                {
                    due = c.m_waitFrame < frame && Time.time >= c.m_waitUntil;
                }
                else
                {
                    due = false;
                }
                if (due)
                {
                    Step(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == owner && c.m_routine == routine)
                {
                    Finish(c);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == owner && c.m_methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (ReferenceEquals(c.m_owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }
}
