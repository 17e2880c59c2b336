// Stand-in for Unity's script messaging: finds message methods by name (private and base-class ones too), cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal enum Msg { Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy, OnApplicationQuit, OnApplicationPause }

    internal static class Messages
    {
        static readonly string[] s_Names = Enum.GetNames(typeof(Msg));
        static readonly Dictionary<Type, MethodInfo[]> s_Lifecycle = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Named = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The methods of that name on the most derived class that declares one, below MonoBehaviour.</summary>
        static MethodInfo[] Find(Type type, string name)
        {
            lock (s_Named)
            {
                if (s_Named.TryGetValue((type, name), out MethodInfo[] found)) return found;
                found = Array.Empty<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var list = new List<MethodInfo>();
                    foreach (MethodInfo m in t.GetMethods(Declared))
                        if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) list.Add(m);
                    if (list.Count > 0) { found = list.ToArray(); break; }
                }
                s_Named[(type, name)] = found;
                return found;
            }
        }

        static MethodInfo[] Lifecycle(Type type)
        {
            lock (s_Lifecycle)
            {
                if (s_Lifecycle.TryGetValue(type, out MethodInfo[] ms)) return ms;
                ms = new MethodInfo[s_Names.Length];
                for (int i = 0; i < ms.Length; i++)
                    ms[i] = Pick(Find(type, s_Names[i]), i == (int)Msg.OnApplicationPause);
                s_Lifecycle[type] = ms;
                return ms;
            }
        }

        static MethodInfo Pick(MethodInfo[] ms, bool oneArg)
        {
            foreach (MethodInfo m in ms)
                if (m.GetParameters().Length == (oneArg ? 1 : 0)) return m;
            return oneArg && ms.Length > 0 ? ms[0] : null;
        }

        /// <summary>Calls a life-cycle message if the script has it; exceptions are logged. Returns what the method returned.</summary>
        internal static object Call(MonoBehaviour mb, Msg msg, object arg = null)
        {
            MethodInfo m = Lifecycle(mb.GetType())[(int)msg];
            if (m == null) return null;
            object[] args = msg == Msg.OnApplicationPause && m.GetParameters().Length == 1 ? new[] { arg } : null;
            try { return m.Invoke(mb, args); }
            catch (Exception e) { Engine.LogException(e); return null; }
        }

        /// <summary>Calls a method by name with an optional argument. False when the script has no such method.</summary>
        internal static bool TryCall(MonoBehaviour mb, string name, object value, bool hasValue, out object result, bool logMissing)
        {
            result = null;
            MethodInfo[] ms = Find(mb.GetType(), name ?? "");
            MethodInfo chosen = null;
            object[] args = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && hasValue && TryArg(value, ps[0].ParameterType, out object a)) { chosen = m; args = new[] { a }; break; }
                if (ps.Length == 0 && chosen == null) chosen = m;
            }
            if (chosen == null)
            {
                if (ms.Length > 0) Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": the arguments do not match.");
                else if (logMissing) Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + ": it couldn't be found.");
                return false;
            }
            try { result = chosen.Invoke(mb, args); }
            catch (Exception e) { Engine.LogException(e); }
            return true;
        }

        static bool TryArg(object value, Type type, out object arg)
        {
            arg = value;
            if (value == null) return !type.IsValueType;
            if (type.IsInstanceOfType(value)) return true;
            if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
            {
                try { arg = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type); return true; }
                catch (Exception) { return false; }
            }
            return false;
        }

        /// <summary>SendMessage (mode 0), SendMessageUpwards (1) and BroadcastMessage (2) to the scripts of active live objects.
        /// A method returning IEnumerator is started as a coroutine.</summary>
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, int mode)
        {
            var targets = new List<GameObject>();
            if (mode == 1)
                for (Transform t = go.m_Transform; t != null; t = t.m_Parent) targets.Add(t.m_GameObject);
            else if (mode == 2) AddTree(go, targets);
            else targets.Add(go);
            bool received = false;
            foreach (GameObject target in targets)
            {
                if (!Engine.IsLive(target) || !target.activeInHierarchy) continue;
                foreach (Component c in target.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && TryCall(mb, name, value, hasValue, out object r, false))
                    {
                        received = true;
                        if (r is IEnumerator e) Coroutines.Start(mb, e, null);
                    }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children) AddTree(c.m_GameObject, list);
        }
    }
}
