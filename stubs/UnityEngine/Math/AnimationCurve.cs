// Stand-in for UnityEngine.AnimationCurve (engine keyframed curve), evaluated for real with Hermite tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        // Kept sorted by time.
        private readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys == null) return;
            m_Keys.AddRange(keys);
            SortKeys();
        }

        public AnimationCurve()
        {
        }

        public Keyframe[] keys { get { return m_Keys.ToArray(); } }

        public int length { get { return m_Keys.Count; } }

        // Inserted in time order without touching tangents; -1 (and nothing added) when a key
        // already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        // Value at time. Before the first key the first value, after the last key the last value
        // (Unity's default ClampForever); between two keys the cubic Hermite of their values with
        // the left key's outTangent and the right key's inTangent; an infinite tangent steps.
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            Keyframe first = m_Keys[0];
            if (count == 1 || time <= first.time) return first.value;
            Keyframe last = m_Keys[count - 1];
            if (time >= last.time) return last.value;

            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe lhs = m_Keys[i];
            Keyframe rhs = m_Keys[i + 1];

            float dx = rhs.time - lhs.time;
            if (dx <= 0f) return rhs.value;
            if (float.IsInfinity(lhs.outTangent) || float.IsInfinity(rhs.inTangent)) return lhs.value;

            float t = (time - lhs.time) / dx;
            float m0 = lhs.outTangent * dx;
            float m1 = rhs.inTangent * dx;
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f;
            float b = t3 - 2f * t2 + t;
            float c = t3 - t2;
            float d = -2f * t3 + 3f * t2;
            return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
        }

        // Sets both tangents of key index to a blend of the slopes to its neighbours: weight 0
        // averages them, 1 takes the left slope, -1 the right. An end key takes the slope to its
        // one neighbour. Nothing happens with fewer than two keys or an index out of range.
        public void SmoothTangents(int index, float weight)
        {
            int count = m_Keys.Count;
            if (count < 2 || index < 0 || index >= count) return;
            float m;
            if (index == 0)
            {
                m = (m_Keys[1].value - m_Keys[0].value) / (m_Keys[1].time - m_Keys[0].time);
            }
            else if (index == count - 1)
            {
                m = (m_Keys[index].value - m_Keys[index - 1].value) / (m_Keys[index].time - m_Keys[index - 1].time);
            }
            else
            {
                float dx1 = m_Keys[index].time - m_Keys[index - 1].time;
                float dy1 = m_Keys[index].value - m_Keys[index - 1].value;
                float dx2 = m_Keys[index + 1].time - m_Keys[index].time;
                float dy2 = m_Keys[index + 1].value - m_Keys[index].value;
                float m1 = SafeDiv(dy1, dx1);
                float m2 = SafeDiv(dy2, dx2);
                m = (1f + weight) * 0.5f * m1 + (1f - weight) * 0.5f * m2;
            }
            Keyframe key = m_Keys[index];
            key.inTangent = m;
            key.outTangent = m;
            m_Keys[index] = key;
        }

        // Two keys joined by a straight line (each tangent the line's slope).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            Keyframe k0 = new Keyframe(timeStart, valueStart);
            k0.inTangent = 0f;
            k0.outTangent = slope;
            Keyframe k1 = new Keyframe(timeEnd, valueEnd);
            k1.inTangent = slope;
            k1.outTangent = 0f;
            return new AnimationCurve(k0, k1);
        }

        // Two keys with flat tangents.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        private static float SafeDiv(float y, float x)
        {
            if (Math.Abs(x) > 1E-12f) return y / x;
            return 0f;
        }

        private void SortKeys()
        {
            // Stable, so keys at equal times keep their given order.
            Keyframe[] sorted = m_Keys.ToArray();
            int[] order = new int[sorted.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (p, q) =>
            {
                int c = sorted[p].time.CompareTo(sorted[q].time);
                return c != 0 ? c : p.CompareTo(q);
            });
            m_Keys.Clear();
            for (int i = 0; i < order.Length; i++) m_Keys.Add(sorted[order[i]]);
        }
    }
}
