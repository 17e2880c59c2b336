// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityAction: listeners added in code, invoked in order; a
// UnityEvent<T0> also holds the calls a scene wires (persistent calls: a target and a method name).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction call) => m_Calls.Remove(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    /// <summary>A call the scene wired: the target's method of that name, given the argument the scene set, else the
    /// event's argument when it takes one.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Calls.Remove(call);
        public void RemoveAllListeners() => m_Calls.Clear();

        /// <summary>The scene's wiring, as the inspector sets it; RemoveAllListeners leaves it, as in Unity.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!call.target) continue;
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != call.methodName || ps.Length > 1) continue;
                    object arg = call.argument ?? arg0;
                    if (ps.Length == 1 && (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg))) continue;
                    m.Invoke(call.target, ps.Length == 0 ? null : new[] { arg });
                    break;
                }
            }
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
