// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: Hermite evaluation between keys, clamped outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Evaluate always holds the first key's value before the first key and the last key's value
    /// after the last. Unity instead follows the curve's preWrapMode and postWrapMode, such as loop
    /// or ping-pong. Keyframe here has no weights, so every segment is a plain Hermite spline,
    /// while Unity evaluates weighted tangents when a key sets them.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => m_Keys.Count;

        public Keyframe this[int index] => m_Keys[index];

        /// Adds a key keeping its tangents; -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        /// Adds a key whose tangents are smoothed from its neighbours (the mean of the slopes to them; one slope at an end).
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0) return i;
            float tangent = 0f;
            bool hasPrev = i > 0, hasNext = i < m_Keys.Count - 1;
            float prevSlope = hasPrev ? Slope(m_Keys[i - 1], m_Keys[i]) : 0f;
            float nextSlope = hasNext ? Slope(m_Keys[i], m_Keys[i + 1]) : 0f;
            if (hasPrev && hasNext) tangent = (prevSlope + nextSlope) * 0.5f;
            else if (hasPrev) tangent = prevSlope;
            else if (hasNext) tangent = nextSlope;
            m_Keys[i] = new Keyframe(time, value, tangent, tangent);
            return i;
        }

        static float Slope(Keyframe a, Keyframe b) => b.time - a.time != 0f ? (b.value - a.value) / (b.time - a.time) : 0f;

        public void RemoveKey(int index) => m_Keys.RemoveAt(index);

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }
    }
}
