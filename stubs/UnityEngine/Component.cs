// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the owner object, lookups, enabled with OnEnable/OnDisable.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;

        internal void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            // A component not yet attached keeps its own name here, unlike Unity, where every
            // component lives on a GameObject and its name is always the object's.
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

        /// <summary>Keeps the component's messages in line with its object's active state.</summary>
        internal virtual void RefreshState() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool onEnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null) RefreshState();
            }
        }

        internal override void RefreshState()
        {
            if (!gameObject.live)
            {
                if (onEnableCalled)
                {
                    onEnableCalled = false;
                    EngineHost.SendEngineMessage(this, "OnDisable");
                }
                EngineHost.StopCoroutines(this);
                return;
            }
            if (!awoken)
            {
                awoken = true;
                EngineHost.SendEngineMessage(this, "Awake");
                if (destroyed || !gameObject.live) return;
            }
            if (m_Enabled && !onEnableCalled)
            {
                onEnableCalled = true;
                EngineHost.SendEngineMessage(this, "OnEnable");
            }
            else if (!m_Enabled && onEnableCalled)
            {
                onEnableCalled = false;
                EngineHost.SendEngineMessage(this, "OnDisable");
            }
        }
    }
}
