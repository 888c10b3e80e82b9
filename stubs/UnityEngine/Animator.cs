// Stand-in for UnityEngine.Animator: keeps the played state, the parameters and the speed; no clips, so a played state is over from
// the next frame on. The end of a state fires the animation events the host gave as the clips' data (EngineHost.AddAnimationEvent).
// Where the host gave the states of the Animator's controller (EngineHost.SetAnimatorStates), playing any other name changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal static readonly Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string m_State;
        internal string[] m_States;
        int m_PlayedFrame;
        bool m_Over;

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            if (m_States != null && Array.IndexOf(m_States, stateName) < 0) return;
            m_State = stateName;
            m_PlayedFrame = Time.frameCount;
            m_Over = false;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetTrigger(string name) { parameters[name] = true; }

        public void ResetTrigger(string name) { parameters.Remove(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, m_Over ? 1f : 0f);
        }

        /// <summary>A played state runs while the speed is above 0 and is over once a frame has passed; then its events fire.</summary>
        internal void Advance()
        {
            if (m_State == null || m_Over || speed <= 0f || Time.frameCount <= m_PlayedFrame) return;
            m_Over = true;
            List<string> functions;
            if (events.TryGetValue(m_State, out functions))
                foreach (string function in functions.ToList())
                    foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                        EngineHost.Invoke(mb, function, null, false);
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

    public static partial class EngineHost
    {
        /// <summary>An animation event at the end of every clip of the state: the function is called on the Animator's object.</summary>
        public static void AddAnimationEvent(string stateName, string functionName)
        {
            List<string> functions;
            if (!Animator.events.TryGetValue(stateName, out functions)) Animator.events[stateName] = functions = new List<string>();
            functions.Add(functionName);
        }

        /// <summary>The states the Animator's controller has, as the prefab's controller asset holds them.</summary>
        public static void SetAnimatorStates(Animator animator, params string[] states)
        {
            animator.m_States = states;
        }

        static void StepAnimators()
        {
            foreach (GameObject go in SceneObjects())
                foreach (Animator animator in go.GetComponents<Animator>())
                    if (go.live && animator.enabled && !animator.destroyed) animator.Advance();
        }
    }
}
