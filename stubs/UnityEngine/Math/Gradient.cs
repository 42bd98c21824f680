// Stand-in for UnityEngine's Gradient, GradientColorKey, GradientAlphaKey and GradientMode: keyed colour ramps.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // Colour and alpha are keyed separately. A new Gradient is opaque white from 0 to 1.
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys;
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys;
        [SerializeField] private GradientMode m_Mode = GradientMode.Blend;

        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        // Keys are kept sorted by time; get and set copy.
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])(m_ColorKeys ?? new GradientColorKey[0]).Clone(); }
            set { m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])(m_AlphaKeys ?? new GradientAlphaKey[0]).Clone(); }
            set { m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray(); }
        }

        public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Blend interpolates between the keys around time; Fixed takes the first key at or after it.
        // Before the first key or after the last, that key's value holds.
        public Color Evaluate(float time)
        {
            GradientColorKey[] ck = m_ColorKeys ?? new GradientColorKey[0];
            GradientAlphaKey[] ak = m_AlphaKeys ?? new GradientAlphaKey[0];
            Color color = Color.white;
            int i = Segment(ck.Select(k => k.time).ToArray(), time);
            if (i > 0)
            {
                float t = Mathf.InverseLerp(ck[i - 1].time, ck[i].time, time);
                color = m_Mode == GradientMode.Fixed ? ck[i].color : Color.Lerp(ck[i - 1].color, ck[i].color, t);
            }
            else if (i == 0)
            {
                color = ck[0].color;
            }
            int j = Segment(ak.Select(k => k.time).ToArray(), time);
            color.a = 1f;
            if (j > 0)
            {
                float t = Mathf.InverseLerp(ak[j - 1].time, ak[j].time, time);
                color.a = m_Mode == GradientMode.Fixed ? ak[j].alpha : Mathf.Lerp(ak[j - 1].alpha, ak[j].alpha, t);
            }
            else if (j == 0)
            {
                color.a = ak[0].alpha;
            }
            return color;
        }

        // Index of the first key at or after time (the last key past the end; -1 when there are
        // none). 0 means time is at or before the first key.
        private static int Segment(float[] times, float time)
        {
            if (times.Length == 0)
            {
                return -1;
            }
            for (int i = 0; i < times.Length; i++)
            {
                if (time <= times[i])
                {
                    return i;
                }
            }
            return times.Length - 1;
        }
    }
}
