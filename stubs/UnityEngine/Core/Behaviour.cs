// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnabledState;   // OnEnable delivered and not yet undone by OnDisable

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !Engine.IsLive(m_GameObject) || !m_GameObject.activeInHierarchy) return;
                if (value) Engine.ActivateComponent(this);
                else Engine.DisableComponent(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        /// <summary>Engine-side reaction of built-in behaviours (the Animator) to being enabled or disabled.</summary>
        internal virtual void EngineEnabled() { }

        internal virtual void EngineDisabled() { }
    }
}
