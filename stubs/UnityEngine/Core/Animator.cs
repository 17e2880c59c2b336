// Stand-in for Unity's UnityEngine.Animator: a small state machine the scene table configures (states with clip lengths,
// end events, next states and the child objects they hold on or off; triggers and bools); it advances with the frame
// loop and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The states, triggers and bool transitions an Animator plays; shared by a prefab and its copies.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string name, endEvent, next;
            internal float length;
        }

        internal readonly Dictionary<string, State> m_States = new Dictionary<string, State>();
        internal readonly Dictionary<string, string> m_Triggers = new Dictionary<string, string>();
        internal readonly Dictionary<(string, bool), string> m_Bools = new Dictionary<(string, bool), string>();
        internal readonly Dictionary<string, List<(string path, bool active)>> m_Actives = new Dictionary<string, List<(string, bool)>>();
        internal string m_Default;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length, m_Time;

        public bool IsName(string name) => m_Name != null && m_Name == name;
        public float length => m_Length;
        public float normalizedTime => m_Length > 0f ? m_Time / m_Length : 1f;
    }

    public class Animator : Behaviour
    {
        const float UnknownLength = 1f;

        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        [NonSerialized] string m_State;
        [NonSerialized] float m_StateTime;
        [NonSerialized] bool m_EndSent;
        [NonSerialized] Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] HashSet<string> m_PendingTriggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        public float speed { get => m_Speed; set => m_Speed = value; }

        RuntimeAnimatorController Controller => m_Controller ?? (m_Controller = new RuntimeAnimatorController { name = name });

        // ---- configuration (the scene table) ----

        /// <summary>Adds a state whose clip lasts length seconds; at its end endEvent (a method name on this GameObject) is sent
        /// and the animator goes to next, if set (next = name loops). The first state added is the default state.</summary>
        public void AddState(string name, float length, string endEvent = null, string next = null)
        {
            RuntimeAnimatorController c = Controller;
            c.m_States[name] = new RuntimeAnimatorController.State { name = name, length = length, endEvent = endEvent, next = next };
            if (c.m_Default == null)
            {
                c.m_Default = name;
                if (m_EnabledState && m_State == null) Enter(name, 0f);
            }
        }

        /// <summary>SetTrigger(trigger) plays state.</summary>
        public void AddTrigger(string trigger, string state) => Controller.m_Triggers[trigger] = state;

        /// <summary>SetBool(parameter, value), when it changes the parameter to value, plays state.</summary>
        public void AddBool(string parameter, bool value, string state) => Controller.m_Bools[(parameter, value)] = state;

        /// <summary>While state plays, the object at path (under the animator's object) is active or not, as a clip's
        /// IsActive curve holds it.</summary>
        public void AddActive(string state, string path, bool active)
        {
            if (!Controller.m_Actives.TryGetValue(state, out var list)) Controller.m_Actives[state] = list = new List<(string, bool)>();
            list.Add((path, active));
            if (m_State == state) ApplyActives();
        }

        // ---- the game's API ----

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!m_EnabledState) return;
            float len = Length(stateName);
            Enter(stateName, normalizedTime > 0f ? normalizedTime * len : 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateName, layer, normalizedTimeOffset);

        public void SetTrigger(string name)
        {
            if (!m_EnabledState) return;
            if (m_Controller != null && m_Controller.m_Triggers.TryGetValue(name, out string state))
            {
                m_PendingTriggers.Remove(name);
                Enter(state, 0f);
            }
            else m_PendingTriggers.Add(name);
        }

        public void ResetTrigger(string name) => m_PendingTriggers.Remove(name);

        public void SetBool(string name, bool value)
        {
            if (!m_EnabledState) return;
            bool changed = GetBool(name) != value;
            m_Params[name] = value;
            if (changed && m_Controller != null && m_Controller.m_Bools.TryGetValue((name, value), out string state)) Enter(state, 0f);
        }

        public bool GetBool(string name) => m_Params.TryGetValue(name, out object v) && v is bool b && b;

        public void SetFloat(string name, float value)
        {
            if (m_EnabledState) m_Params[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            if (m_EnabledState) m_Params[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Name = m_State, m_Length = m_State == null ? 0f : Length(m_State), m_Time = m_StateTime };

        // ---- engine side ----

        float Length(string state) =>
            m_Controller != null && m_Controller.m_States.TryGetValue(state, out var s) ? s.length : UnknownLength;

        void Enter(string state, float time)
        {
            m_State = state;
            m_StateTime = time;
            m_EndSent = false;
            ApplyActives();
        }

        void ApplyActives()
        {
            if (m_State == null || m_Controller == null || !m_Controller.m_Actives.TryGetValue(m_State, out var list)) return;
            foreach ((string path, bool active) in list)
            {
                Transform t = transform.Find(path);
                if (t != null && t.gameObject.activeSelf != active) t.gameObject.SetActive(active);
            }
        }

        /// <summary>Enabled again (or first time): back to the default state with the parameters cleared, as Unity rebinds.</summary>
        internal override void EngineEnabled()
        {
            m_Params.Clear();
            m_PendingTriggers.Clear();
            m_State = null;
            if (m_Controller?.m_Default != null) Enter(m_Controller.m_Default, 0f);
        }

        internal void Advance(float deltaTime)
        {
            if (m_State == null) return;
            ApplyActives();
            m_StateTime += deltaTime * m_Speed;
            for (int guard = 0; guard < 16 && m_EnabledState && !m_EndSent; guard++)
            {
                RuntimeAnimatorController.State s = null;
                m_Controller?.m_States.TryGetValue(m_State, out s);
                float length = s?.length ?? UnknownLength;
                if (m_StateTime < length) return;
                m_EndSent = true;
                if (s == null) return;
                if (!string.IsNullOrEmpty(s.endEvent))
                {
                    string current = m_State;
                    m_GameObject.SendMessage(s.endEvent, SendMessageOptions.RequireReceiver);
                    if (m_State != current || m_Destroyed) return;
                }
                if (s.next != null) Enter(s.next, Math.Max(0f, m_StateTime - length));
            }
        }
    }
}
