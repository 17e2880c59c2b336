// Stand-in for Unity's UnityEngine.AudioClip: keeps its samples and format.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Channels = 1;
        [SerializeField] int m_Frequency = 44100;
        float[] m_Data;

        /// A clip of lengthSamples frames of channels interleaved samples each, all zero.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency,
                m_Data = new float[Math.Max(0, lengthSamples) * Math.Max(1, channels)]
            };
        }

        /// Frames (samples per channel).
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        /// Seconds.
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        float[] Data => m_Data ??= new float[m_Samples * Math.Max(1, m_Channels)];

        /// Fills data from frame offsetSamples on, wrapping at the clip's end as Unity does.
        public bool GetData(float[] data, int offsetSamples)
        {
            float[] src = Data;
            if (src.Length == 0) return false;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++) data[i] = src[(start + i) % src.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            float[] dst = Data;
            if (dst.Length == 0) return false;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++) dst[(start + i) % dst.Length] = data[i];
            return true;
        }
    }
}
