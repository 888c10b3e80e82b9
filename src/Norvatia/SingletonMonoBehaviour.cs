using UnityEngine;

namespace Norvatia
{
    /// <summary>
    /// Base of the components that exist once in a scene. Instance is null while none exists, and
    /// set as soon as one is added; a destroyed one is never returned.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = FindObjectOfType<T>();
                return mInstance;
            }
        }

        private void Awake()
        {
            if (mInstance == null)
                mInstance = this as T;
        }
    }
}
