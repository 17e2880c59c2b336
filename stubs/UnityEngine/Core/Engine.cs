// Stand-in for the Unity player loop: the host API (Reset, Step, RunRealtime, Post, Quit, Pause) and the object registry.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that stands in for the Unity player. A frame: posted actions, fixed steps (Start, FixedUpdate,
    /// WaitForFixedUpdate), Start, Update, Invoke, coroutines, animators, LateUpdate, WaitForEndOfFrame, destroys, scene loads.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Animator> s_Animators = new List<Animator>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Stack<List<GameObject>> s_Batches = new Stack<List<GameObject>>();
        static bool s_InFrame, s_QuitRequested, s_Quit;

        /// <summary>Drops every object, scene, prefab, coroutine and timer, and sets the clocks back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Animators.Clear();
            s_Colliders.Clear();
            s_StartQueue.Clear();
            s_DestroyQueue.Clear();
            s_Batches.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            Coroutines.Clear();
            Invokes.Clear();
            SceneManager.Clear();
            Resources.Clear();
            Time.Reset();
            Input.Clear();
            s_InFrame = s_QuitRequested = s_Quit = false;
        }

        /// <summary>Queues an action (from any thread) to run at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            if (action != null) s_Posted.Enqueue(action);
        }

        /// <summary>True once Quit has run (OnApplicationQuit sent, objects destroyed).</summary>
        public static bool HasQuit => s_Quit;

        /// <summary>Runs one frame that lasts deltaTime seconds (scaled by Time.timeScale for the scaled clocks).</summary>
        public static void Step(float deltaTime)
        {
            if (s_InFrame) return;
            s_InFrame = true;
            try
            {
                // Step clamps only negative and NaN values. Unity also caps a frame's deltaTime at
                // Time.maximumDeltaTime, a third of a second by default, so one long Step here
                // runs every fixed step it covers. For example, Step(2f) with timeScale 1 and a
                // 0.02 fixed step runs 100 FixedUpdates.
                if (deltaTime < 0f || float.IsNaN(deltaTime)) deltaTime = 0f;
                Time.s_FrameCount++;
                Time.s_UnscaledDeltaTime = deltaTime;
                Time.s_UnscaledTime += deltaTime;
                Time.s_DeltaTime = deltaTime * Time.s_TimeScale;
                Time.s_Time += Time.s_DeltaTime;
                while (s_Posted.TryDequeue(out Action a)) Guard(a);
                Guard(Input.NextFrame);
                while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-6)
                {
                    Time.s_FixedTime += Time.s_FixedDeltaTime;
                    Time.s_InFixedStep = true;
                    try
                    {
                        RunStarts();
                        CallAll(Msg.FixedUpdate);
                        Coroutines.RunFixed();
                    }
                    finally { Time.s_InFixedStep = false; }
                }
                RunStarts();
                CallAll(Msg.Update);
                Invokes.Run();
                Coroutines.RunFrame();
                for (int i = 0, n = s_Animators.Count; i < n; i++)
                {
                    Animator an = s_Animators[i];
                    if (!an.m_Destroyed && an.m_EnabledState) Guard(() => an.Advance(Time.deltaTime));
                }
                CallAll(Msg.LateUpdate);
                Coroutines.RunEndOfFrame();
                RunDestroys();
                SceneManager.ProcessLoads();
                Compact();
            }
            finally { s_InFrame = false; }
            if (s_QuitRequested) DoQuit();
        }

        /// <summary>Runs frames paced at wall-clock speed (about 60 a second) while keepRunning() holds and Quit has not run.</summary>
        public static void RunRealtime(Func<bool> keepRunning)
        {
            const double frame = 1.0 / 60.0;
            var clock = Stopwatch.StartNew();
            double last = -frame, next = 0;
            while (!s_Quit && keepRunning())
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 1.0 / 3.0));
                last = now;
                next += frame;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                else if (wait < -0.25) next = clock.Elapsed.TotalSeconds;
            }
        }

        /// <summary>Quits (Application.Quit calls it too): OnApplicationQuit to the active scripts, then every object is destroyed.
        /// Called inside a frame, it takes effect when the frame ends.</summary>
        public static void Quit()
        {
            s_QuitRequested = true;
            if (!s_InFrame) DoQuit();
        }

        /// <summary>Sends OnApplicationPause(paused) to the active scripts, as the player does when the app goes to the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && IsLive(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
                    Messages.Call(mb, Msg.OnApplicationPause, paused);
        }

        static void DoQuit()
        {
            if (s_Quit) return;
            s_Quit = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && IsLive(mb.m_GameObject) && mb.m_GameObject.activeInHierarchy)
                    Messages.Call(mb, Msg.OnApplicationQuit);
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && IsLive(go)) DestroyNow(go);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogException(e);
        }

        static void CallAll(Msg msg)
        {
            for (int i = 0, n = s_Behaviours.Count; i < n; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnabledState) Messages.Call(mb, msg);
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_StartQueue.Count; i++)
            {
                MonoBehaviour mb = s_StartQueue[i];
                mb.m_StartQueued = false;
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                mb.m_Started = true;
                if (Messages.Call(mb, Msg.Start) is System.Collections.IEnumerator e) Coroutines.Start(mb, e, null);
            }
            s_StartQueue.Clear();
        }

        static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(o => o.m_Destroyed);
            s_Animators.RemoveAll(o => o.m_Destroyed);
            s_Colliders.RemoveAll(o => o.m_Destroyed);
            Coroutines.Compact();
        }

        // ---- registry and life cycle ----

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            if (s_Batches.Count > 0)
            {
                go.m_Loading = true;
                s_Batches.Peek().Add(go);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            else if (c is Animator an) s_Animators.Add(an);
            else if (c is Collider co) s_Colliders.Add(co);
        }

        /// <summary>A live object is in play: not destroyed, not being built, and not part of an asset (prefab).</summary>
        internal static bool IsLive(GameObject go)
        {
            if (go == null || go.m_Destroyed || go.m_Loading) return false;
            Transform t = go.m_Transform;
            while (t.m_Parent != null) t = t.m_Parent;
            return t.m_GameObject.m_Kind != ObjectKind.Asset;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (IsLive(go)) yield return go;
        }

        /// <summary>Active live objects (typeof GameObject) or the components of that type on them.</summary>
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                else
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Objects made inside a batch wait (no messages) until the outermost batch ends.</summary>
        internal static List<GameObject> BeginBatch()
        {
            var list = new List<GameObject>();
            s_Batches.Push(list);
            return list;
        }

        /// <summary>Ends a batch: an asset batch becomes a prefab (never live); otherwise the outermost batch wakes its objects.</summary>
        internal static List<GameObject> EndBatch(bool asset)
        {
            List<GameObject> list = s_Batches.Pop();
            if (!asset && s_Batches.Count > 0)
            {
                s_Batches.Peek().AddRange(list);
                return list;
            }
            var tops = new List<GameObject>();
            foreach (GameObject go in list)
            {
                Transform p = go.m_Transform.m_Parent;
                if (p == null) { if (asset) go.m_Kind = ObjectKind.Asset; }
                if (p == null || !p.m_GameObject.m_Loading) tops.Add(go);
            }
            foreach (GameObject go in list) go.m_Loading = false;
            if (!asset)
                foreach (GameObject go in tops) ActivateTree(go);
            return list;
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!IsLive(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) ActivateTree(child.m_GameObject);
        }

        /// <summary>Awake (once) and OnEnable for a component of an active live object.</summary>
        internal static void ActivateComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.m_Destroyed || go == null || !IsLive(go) || !go.activeInHierarchy) return;
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, Msg.Awake);
                if (c.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.m_Enabled && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                b.EngineEnabled();
                if (mb == null) return;
                Messages.Call(mb, Msg.OnEnable);
                if (!mb.m_Started && !mb.m_StartQueued)
                {
                    mb.m_StartQueued = true;
                    s_StartQueue.Add(mb);
                }
            }
        }

        internal static void DisableComponent(Behaviour b)
        {
            if (!b.m_EnabledState) return;
            b.m_EnabledState = false;
            b.EngineDisabled();
            if (b is MonoBehaviour mb) Messages.Call(mb, Msg.OnDisable);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b) DisableComponent(b);
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_Active) DeactivateTree(child.m_GameObject);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = IsLive(go) && go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.s_Time + t : double.NegativeInfinity));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 8 && s_DestroyQueue.Count > 0; round++)
            {
                var due = new List<Object>();
                s_DestroyQueue.RemoveAll(e =>
                {
                    if (e.Value > Time.s_Time) return false;
                    due.Add(e.Key);
                    return true;
                });
                if (due.Count == 0) return;
                foreach (Object o in due) Guard(() => DestroyNow(o));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                bool live = IsLive(go);
                if (live && go.activeInHierarchy) DeactivateTree(go);
                if (live) CallOnDestroy(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
            }
            else if (obj is Component c)
            {
                GameObject owner = c.m_GameObject;
                if (c is Behaviour b) DisableComponent(b);
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, null);
                    if (mb.m_Awoken && IsLive(owner)) Messages.Call(mb, Msg.OnDestroy);
                }
                owner?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, Msg.OnDestroy);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
            }
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (!Object.Alive(go)) return;
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_Kind == ObjectKind.Scene) go.m_Kind = ObjectKind.Kept;
        }

        /// <summary>Destroys the live scene objects (not the kept ones), as a Single scene load does.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Kind == ObjectKind.Scene && IsLive(go))
                    Guard(() => DestroyNow(go));
        }
    }
}
