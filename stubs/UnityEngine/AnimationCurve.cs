// Plain stand-in of the Unity engine's AnimationCurve and Keyframe: the members the game's scripts use, with real results (Hermite curves, clamped outside the keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // Serialized as in the engine: a script's curve field starts as an empty curve, and a copy
    // (Instantiate) gets keys of its own.
    [Serializable]
    public sealed class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        /// <summary>A copy of the keys, in time order; setting it replaces them all.</summary>
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { SetKeys(value); }
        }

        public int length
        {
            get { return m_Keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        private void SetKeys(Keyframe[] keys)
        {
            m_Keys.Clear();
            if (keys == null)
            {
                return;
            }
            // Insertion in time order; keys at equal times keep the order they were given in.
            foreach (Keyframe key in keys)
            {
                int index = m_Keys.Count;
                while (index > 0 && m_Keys[index - 1].time > key.time)
                {
                    index--;
                }
                m_Keys.Insert(index, key);
            }
        }

        /// <summary>
        /// Adds the key in time order and returns its index, or -1 when a key already sits at that
        /// time.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
            {
                return -1;
            }
            m_Keys.Insert(index, key);
            return index;
        }

        /// <summary>
        /// Adds a key at time with the given value and smooth tangents (the slope between its
        /// neighbours); returns its index, or -1 when a key already sits at that time.
        /// </summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                float slope = SmoothSlope(index);
                Keyframe key = m_Keys[index];
                key.inTangent = slope;
                key.outTangent = slope;
                m_Keys[index] = key;
            }
            return index;
        }

        private float SmoothSlope(int index)
        {
            int previous = Math.Max(0, index - 1);
            int next = Math.Min(m_Keys.Count - 1, index + 1);
            if (previous == next)
            {
                return 0f;
            }
            float dt = m_Keys[next].time - m_Keys[previous].time;
            if (dt == 0f)
            {
                return 0f;
            }
            return (m_Keys[next].value - m_Keys[previous].value) / dt;
        }

        /// <summary>
        /// The curve's value at time: Hermite interpolation between the two keys around it, using
        /// their out and in tangents; before the first key and after the last the end values hold.
        /// An empty curve is 0.
        /// </summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            Keyframe first = m_Keys[0];
            if (count == 1 || time <= first.time || float.IsNaN(time))
            {
                return first.value;
            }
            Keyframe last = m_Keys[count - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int index = 0;
            while (index < count - 2 && m_Keys[index + 1].time <= time)
            {
                index++;
            }
            return Hermite(m_Keys[index], m_Keys[index + 1], time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // An infinite tangent makes a step: the value holds until the next key.
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }
    }
}
