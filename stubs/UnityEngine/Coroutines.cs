// Stand-in for Unity 4's coroutine and Invoke machinery (YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation): the engine is not
// available here, so Engine.Step resumes the coroutines and fires the invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;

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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation here starts out done, with progress 1, unless internal code clears the
        /// flag; Unity reports progress as the load goes on and sets isDone only at the end.
        /// </summary>
        internal bool m_IsDone = true;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; }
    }

    internal enum Phase
    {
        Fixed,
        Normal,
        EndOfFrame
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            GameObject go = owner.m_GameObject;
            if (!ReferenceEquals(go, null) && !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_Name = name;
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.m_Done)
            {
                c.m_Done = true;
                return;
            }
            object wait = c.m_Routine.Current;
            c.m_WaitFrame = Time.frameCount;
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null) c.m_WaitUntil = Time.time + seconds.m_Seconds;
            IEnumerator nested = wait as IEnumerator;
            if (nested != null)
            {
                Coroutine child = new Coroutine();
                child.m_Owner = c.m_Owner;
                child.m_Routine = nested;
                s_Running.Add(child);
                Advance(child);
                wait = child;
            }
            c.m_Wait = wait;
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object wait = c.m_Wait;
            if (wait is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase == Phase.EndOfFrame) return false;
            if (wait is WaitForFixedUpdate) return phase == Phase.Fixed && Time.frameCount > c.m_WaitFrame;
            if (phase != Phase.Normal || Time.frameCount <= c.m_WaitFrame) return false;
            if (wait is WaitForSeconds) return Time.time + 0.0001f >= c.m_WaitUntil;
            Coroutine child = wait as Coroutine;
            if (child != null) return child.m_Done;
            WWW www = wait as WWW;
            if (www != null) return www.isDone;
            AsyncOperation op = wait as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        internal static void Run(Phase phase)
        {
            if (s_Running.Count == 0) return;
            Coroutine[] running = s_Running.ToArray();
            foreach (Coroutine c in running)
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed)
                {
                    c.m_Done = true;
                    continue;
                }
                if (Ready(c, phase)) Advance(c);
            }
            s_Running.RemoveAll(IsDone);
        }

        static bool IsDone(Coroutine c)
        {
            return c.m_Done;
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_Running)
            {
                if (ReferenceEquals(c.m_Owner, owner) && c.m_Name == name) c.m_Done = true;
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running)
            {
                if (ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Routine, routine)) c.m_Done = true;
            }
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.m_Done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running)
            {
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
            }
        }

        internal static void Clear()
        {
            s_Running.Clear();
        }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            internal MonoBehaviour m_Owner;
            internal string m_Name;
            internal float m_Time;
            internal float m_Repeat;
            internal int m_Frame;
            internal bool m_Cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float delay, float repeat)
        {
            Entry e = new Entry();
            e.m_Owner = owner;
            e.m_Name = name;
            e.m_Time = Time.time + delay;
            e.m_Repeat = repeat;
            e.m_Frame = Time.frameCount;
            s_Entries.Add(e);
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
            {
                if (ReferenceEquals(e.m_Owner, owner) && (name == null || e.m_Name == name)) e.m_Cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
            {
                if (!e.m_Cancelled && ReferenceEquals(e.m_Owner, owner) && (name == null || e.m_Name == name)) return true;
            }
            return false;
        }

        // Fires what is due: not before the frame after the call.
        internal static void Run()
        {
            if (s_Entries.Count == 0) return;
            Entry[] entries = s_Entries.ToArray();
            foreach (Entry e in entries)
            {
                if (e.m_Cancelled) continue;
                if (e.m_Owner.m_Destroyed)
                {
                    e.m_Cancelled = true;
                    continue;
                }
                if (Time.frameCount <= e.m_Frame || Time.time + 0.0001f < e.m_Time) continue;
                if (e.m_Repeat > 0f)
                {
                    e.m_Time += e.m_Repeat;
                    e.m_Frame = Time.frameCount;
                }
                else
                {
                    e.m_Cancelled = true;
                }
                MethodInfo method = Messages.FindMethod(e.m_Owner.GetType(), e.m_Name, null, false);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.m_Owner.GetType().Name + "." + e.m_Name + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.m_Owner, method, null, false);
            }
            s_Entries.RemoveAll(IsCancelled);
        }

        static bool IsCancelled(Entry e)
        {
            return e.m_Cancelled;
        }

        internal static void Clear()
        {
            s_Entries.Clear();
        }
    }
}
