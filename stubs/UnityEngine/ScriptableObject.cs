// Stand-in for UnityEngine.ScriptableObject: a data object outside the scene; CreateInstance and Instantiate call its Awake and OnEnable.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            instance.Enable();
            return instance;
        }

        internal override Object CloneAsset()
        {
            ScriptableObject copy = (ScriptableObject)base.CloneAsset();
            copy.Enable();
            return copy;
        }

        void Enable()
        {
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                MethodInfo m = EngineHost.FindMethod(GetType(), message, 0);
                try { if (m != null) m.Invoke(this, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }
}
