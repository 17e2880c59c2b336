// Stand-in for Unity's UnityEngine.ParticleSystem: holds its module values and play state; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] bool m_StartRotation3D;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartRotationZ;
        bool m_Playing;

        public bool isPlaying => m_Playing;

        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;

        /// Fast-forwards in Unity; here it only (re)starts the system when asked to.
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            if (restart) m_Playing = true;
        }

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        /// Writes through to its particle system, as Unity's module structs do.
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => m_System.m_RateOverTime; set => m_System.m_RateOverTime = value; }
        }

        /// Writes through to its particle system, as Unity's module structs do.
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public bool startRotation3D { get => m_System.m_StartRotation3D; set => m_System.m_StartRotation3D = value; }
            public MinMaxCurve startRotationZ { get => m_System.m_StartRotationZ; set => m_System.m_StartRotationZ = value; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            /// <summary>
            /// Keeps only a constant, while Unity's MinMaxCurve can also hold curves or two
            /// constants to pick between, chosen by its mode.
            /// </summary>
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            /// <summary>
            /// Keeps only one colour, while Unity's MinMaxGradient can also hold gradients or two
            /// colours to pick between.
            /// </summary>
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
