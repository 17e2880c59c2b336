// Stand-in for Unity's UnityEngine.AudioSource: holds its values and play state (playing until Stop or the clip's end); plays no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] int m_Priority = 128;
        [SerializeField] Audio.AudioMixerGroup m_OutputAudioMixerGroup;
        bool m_Playing;
        float m_PlayStart;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public int priority { get => m_Priority; set => m_Priority = Mathf.Clamp(value, 0, 256); }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }

        /// True from Play until Stop, or until the clip's length (scaled by pitch) has passed in unscaled time.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null) return false;
                if (m_Loop) return true;
                float p = Mathf.Abs(m_Pitch);
                if (p > 0f && Time.unscaledTime - m_PlayStart >= m_Clip.length / p) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            m_PlayStart = Time.unscaledTime;
        }

        public void Stop() => m_Playing = false;

        /// Plays a clip over the source's own in Unity; nothing to hold here.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
