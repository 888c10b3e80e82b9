// Stand-in for UnityEngine.Animator: keeps the played state, the parameters and the speed; no clips, so a played state is over from the next frame on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string m_State;
        int m_PlayedFrame;

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            m_State = stateName;
            m_PlayedFrame = Time.frameCount;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetTrigger(string name) { parameters[name] = true; }

        public void ResetTrigger(string name) { parameters.Remove(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, m_State != null && speed > 0f && Time.frameCount > m_PlayedFrame ? 1f : 0f);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) { return m_Name == name; }
    }
}
