// Stand-in for UnityEngine.MonoBehaviour and the coroutine yields (Coroutine, WaitForSeconds, WaitForEndOfFrame); the frame runs them in EngineHost.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

        /// <summary>Starts the named method, private ones too, as a coroutine that StopCoroutine(name) can stop.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) { EngineHost.StopCoroutine(this, methodName); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
    }

    /// <summary>
    /// Unity's YieldInstruction has no waiting hook; keepWaiting belongs to this stub alone, and
    /// the base class never waits.
    /// </summary>
    public class YieldInstruction
    {
        /// <summary>True while a coroutine that yielded this must wait.</summary>
        internal virtual bool keepWaiting { get { return false; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal object waitFor;
        internal float wakeTime;
        internal int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal override bool keepWaiting { get { return !done; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
