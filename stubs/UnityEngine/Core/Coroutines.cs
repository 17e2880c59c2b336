// Stand-in for Unity's coroutine scheduler and Invoke timers, run by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine gives null here with nothing logged, while Unity's StartCoroutine
            // throws a NullReferenceException for it.
            if (routine == null) return null;
            if (!Object.Alive(owner) || !Engine.IsLive(owner.m_GameObject) || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>Steps the coroutine to its next wait; a yielded IEnumerator runs nested at once.</summary>
        static void Resume(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) c.m_Until = Time.time + w.m_Seconds;
                return;
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Running)
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && (which == null || which(c))) c.m_Done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return c.m_Frame < Time.frameCount && Time.time >= c.m_Until;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return c.m_Frame < Time.frameCount;
            }
        }

        static void Run(Func<Coroutine, bool> ready)
        {
            for (int i = 0, n = s_Running.Count; i < n; i++)
            {
                Coroutine c = s_Running[i];
                if (!c.m_Done && ready(c)) Resume(c);
            }
        }

        internal static void RunFrame() => Run(Ready);
        internal static void RunFixed() => Run(c => c.m_Wait is WaitForFixedUpdate);
        internal static void RunEndOfFrame() => Run(c => c.m_Wait is WaitForEndOfFrame);
        internal static void Compact() => s_Running.RemoveAll(c => c.m_Done);
        internal static void Clear() => s_Running.Clear();
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double time;
        }

        static readonly List<Entry> s_List = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float delay) =>
            s_List.Add(new Entry { owner = owner, name = name, time = Time.s_Time + Math.Max(0f, delay) });

        internal static void Cancel(MonoBehaviour owner, string name) =>
            s_List.RemoveAll(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            s_List.Exists(e => ReferenceEquals(e.owner, owner) && e.name == name);

        /// <summary>Calls the Invokes that are due (scaled time), earliest first.</summary>
        internal static void Run()
        {
            List<Entry> due = s_List.FindAll(e => e.time <= Time.s_Time);
            if (due.Count == 0) return;
            due.Sort((a, b) => a.time.CompareTo(b.time));
            foreach (Entry e in due)
            {
                if (!s_List.Remove(e) || !Object.Alive(e.owner)) continue;
                if (!Messages.TryCall(e.owner, e.name, null, false, out _, false))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
            }
            s_List.RemoveAll(e => !Object.Alive(e.owner));
        }

        internal static void Clear() => s_List.Clear();
    }
}
