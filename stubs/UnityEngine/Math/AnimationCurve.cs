// Stand-in for UnityEngine's AnimationCurve, Keyframe and WrapMode: Hermite curves evaluated as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Always sorted by time.
        [SerializeField] private Keyframe[] m_Curve;
        [SerializeField] private WrapMode m_PreInfinity = WrapMode.Clamp;
        [SerializeField] private WrapMode m_PostInfinity = WrapMode.Clamp;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        // Get and set both copy, as Unity's keys array is a copy of the curve's own keys.
        public Keyframe[] keys
        {
            get { return (Keyframe[])Curve.Clone(); }
            set
            {
                // OrderBy is stable, so keys with equal times keep their given order.
                m_Curve = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
            }
        }

        private Keyframe[] Curve
        {
            get
            {
                if (m_Curve == null)
                {
                    m_Curve = new Keyframe[0];
                }
                return m_Curve;
            }
        }

        public Keyframe this[int index] { get { return Curve[index]; } }
        public int length { get { return Curve.Length; } }
        public WrapMode preWrapMode { get { return m_PreInfinity; } set { m_PreInfinity = value; } }
        public WrapMode postWrapMode { get { return m_PostInfinity; } set { m_PostInfinity = value; } }

        // Returns the new key's index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            Keyframe[] curve = Curve;
            int index = 0;
            while (index < curve.Length && curve[index].time < key.time)
            {
                index++;
            }
            if (index < curve.Length && curve[index].time == key.time)
            {
                return -1;
            }
            List<Keyframe> list = new List<Keyframe>(curve);
            list.Insert(index, key);
            m_Curve = list.ToArray();
            return index;
        }

        // The new key gets smooth tangents from its neighbours (the slope to the single neighbour at an end).
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index != -1 && m_Curve.Length >= 2)
            {
                Keyframe[] k = m_Curve;
                float slope;
                if (index == 0)
                {
                    slope = (k[1].value - k[0].value) / (k[1].time - k[0].time);
                }
                else if (index == k.Length - 1)
                {
                    slope = (k[index].value - k[index - 1].value) / (k[index].time - k[index - 1].time);
                }
                else
                {
                    float m1 = SafeDivide(k[index].value - k[index - 1].value, k[index].time - k[index - 1].time);
                    float m2 = SafeDivide(k[index + 1].value - k[index].value, k[index + 1].time - k[index].time);
                    slope = 0.5f * m1 + 0.5f * m2;
                }
                k[index].inTangent = slope;
                k[index].outTangent = slope;
            }
            return index;
        }

        private static float SafeDivide(float y, float x)
        {
            return Math.Abs(x) > 0.0001f ? y / x : 0f;
        }

        // No keys give 0 and one key gives its value. Outside the keys' range the wrap modes apply:
        // Loop and PingPong fold the time back in, anything else holds the end value.
        public float Evaluate(float time)
        {
            Keyframe[] k = Curve;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1)
            {
                return k[0].value;
            }
            float begin = k[0].time;
            float end = k[k.Length - 1].time;
            if (time < begin || time > end)
            {
                WrapMode mode = time < begin ? m_PreInfinity : m_PostInfinity;
                if (mode == WrapMode.Loop && end > begin)
                {
                    time = Mathf.Repeat(time - begin, end - begin) + begin;
                }
                else if (mode == WrapMode.PingPong && end > begin)
                {
                    time = Mathf.PingPong(time - begin, end - begin) + begin;
                }
                else
                {
                    return time < begin ? k[0].value : k[k.Length - 1].value;
                }
            }
            int rhs = 1;
            while (rhs < k.Length - 1 && k[rhs].time < time)
            {
                rhs++;
            }
            return Interpolate(k[rhs - 1], k[rhs], time);
        }

        // Cubic Hermite between two keys, with tangents scaled by the segment length; an infinite
        // tangent makes a step that holds the left value.
        private static float Interpolate(Keyframe lhs, Keyframe rhs, float time)
        {
            float dx = rhs.time - lhs.time;
            float t = 0f, m0 = 0f, m1 = 0f;
            if (dx != 0f)
            {
                t = (time - lhs.time) / dx;
                m0 = lhs.outTangent * dx;
                m1 = rhs.inTangent * dx;
            }
            if (float.IsInfinity(m0) || float.IsNaN(m0) || float.IsInfinity(m1) || float.IsNaN(m1))
            {
                return lhs.value;
            }
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f;
            float b = t3 - 2f * t2 + t;
            float c = t3 - t2;
            float d = -2f * t3 + 3f * t2;
            return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
        }
    }
}
