// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip: clips hold Transform curves; Sample poses the object
// from the enabled states at their times (no playback).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class AnimationClip : Object
    {
        internal List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
        internal List<string> paths = new List<string>();

        /// <summary>Binds a curve to a Transform property ("localPosition.x", "localScale.y", "localRotation.z", ...)
        /// of the object at relativePath below the animated one ("" for itself).</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            for (int i = curves.Count - 1; i >= 0; i--)
                if (curves[i].Key == propertyName && paths[i] == relativePath) { curves.RemoveAt(i); paths.RemoveAt(i); }
            if (curve == null) return;
            // The type argument is not kept, and only localPosition, localScale and localRotation
            // of a Transform are ever sampled; Unity binds the curve to that property of a
            // component of the given type.
            curves.Add(new KeyValuePair<string, AnimationCurve>(propertyName, curve));
            paths.Add(relativePath);
        }

        /// <summary>Seconds up to the last key of any curve.</summary>
        internal float length
        {
            get { return curves.Select(c => c.Value.length == 0 ? 0f : c.Value.keys[c.Value.length - 1].time).DefaultIfEmpty(0f).Max(); }
        }

        internal void SampleAt(Transform root, float time)
        {
            for (int i = 0; i < curves.Count; i++)
            {
                Transform target = paths[i].Length == 0 ? root : root.Find(paths[i]);
                if (target == null) continue;
                float value = curves[i].Value.Evaluate(time);
                string[] parts = curves[i].Key.Replace("m_LocalPosition", "localPosition").Replace("m_LocalScale", "localScale").Replace("m_LocalRotation", "localRotation").Split('.');
                if (parts.Length != 2) continue;
                if (parts[0] == "localPosition") target.localPosition = With(target.localPosition, parts[1], value);
                else if (parts[0] == "localScale") target.localScale = With(target.localScale, parts[1], value);
                else if (parts[0] == "localRotation")
                {
                    Quaternion q = target.localRotation;
                    if (parts[1] == "x") q.x = value;
                    else if (parts[1] == "y") q.y = value;
                    else if (parts[1] == "z") q.z = value;
                    else if (parts[1] == "w") q.w = value;
                    target.localRotation = q;
                }
            }
        }

        static Vector3 With(Vector3 v, string axis, float value)
        {
            if (axis == "x") v.x = value;
            else if (axis == "y") v.y = value;
            else if (axis == "z") v.z = value;
            return v;
        }
    }

    [Serializable]
    public sealed partial class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        internal AnimationClip clip { get; private set; }

        internal string name { get; private set; }

        public bool enabled { get; set; }

        public float weight { get; set; }

        internal float time { get; set; }

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 0f; }
            set { time = value * clip.length; }
        }
    }

    public partial class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();

        /// <summary>The default clip.</summary>
        public AnimationClip clip { get; set; }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }

        /// <summary>The state of the clip added under that name, else null.</summary>
        public AnimationState this[string name]
        {
            get { return m_States.FirstOrDefault(s => s.name == name); }
        }

        /// <summary>Poses the object from every enabled state at its time.</summary>
        public void Sample()
        {
            // Each enabled state with weight above 0 overwrites what the states before it set.
            // Unlike Unity, which blends the enabled states by their weights, this stub uses the
            // weight only to decide whether a state counts.
            foreach (AnimationState state in m_States)
                if (state.enabled && state.weight > 0f) state.clip.SampleAt(transform, state.time);
        }
    }
}
