// Stand-in for UnityEngine.GameObject: components, hierarchy activation (Awake/OnEnable/OnDisable), Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] Transform m_Transform;
        [NonSerialized] internal bool keptOnLoad;
        /// <summary>False for prefab templates (assets): they get no messages and are found by no Find.</summary>
        [NonSerialized] internal bool inScene;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            this.components.Add(m_Transform);
            if (inScene) RegisterInScene();
        }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// Any string is kept here, unlike Unity, which rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an error
        /// for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool live { get { return inScene && !destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            UpdateActivation();
        }

        /// <summary>Brings every component of the hierarchy in line with its active state.</summary>
        internal void UpdateActivation()
        {
            foreach (Component c in components.ToArray())
            {
                if (destroyed) return;
                if (!c.destroyed) c.RefreshState();
            }
            foreach (Transform child in m_Transform.children.ToArray())
                child.gameObject.UpdateActivation();
        }

        internal void RegisterInScene()
        {
            inScene = true;
            EngineHost.Register(this);
            foreach (Transform child in m_Transform.children) child.gameObject.RegisterInScene();
        }

        /// <summary>Under a prefab template an object is part of the asset, no longer of the scene.</summary>
        internal void LeaveScene()
        {
            inScene = false;
            EngineHost.Unregister(this);
            foreach (Transform child in m_Transform.children) child.gameObject.LeaveScene();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            components.Add(c);
            c.RefreshState();
            return c;
        }

        /// <summary>A UI object's transform is a RectTransform: it takes the place of the Transform, with its pose and hierarchy.</summary>
        Transform ReplaceTransform(Type transformType)
        {
            if (transformType.IsInstanceOfType(m_Transform)) return m_Transform;
            Transform old = m_Transform;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.Attach(this);
            t.TakePlaceOf(old);
            components[components.IndexOf(old)] = t;
            m_Transform = t;
            old.destroyed = true;
            return t;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        void CollectInChildren<T>(List<T> found)
        {
            if (!activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.children) child.gameObject.CollectInChildren(found);
        }

        /// <summary>Active objects only; a name with '/' is matched as a path from the root.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = go.HierarchyPath();
                    string wanted = name.TrimStart('/');
                    if (name.StartsWith("/") ? path == wanted : (path == wanted || path.EndsWith("/" + wanted))) return go;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        string HierarchyPath()
        {
            return m_Transform.parent == null ? name : m_Transform.parent.gameObject.HierarchyPath() + "/" + name;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>Calls the named method, private ones too, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (EngineHost.Invoke(mb, methodName, value, true)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name, false);
            copy.ReplaceTransform(m_Transform.GetType());
            copy.m_Active = m_Active;
            copy.tag = tag;
            copy.layer = layer;
            map[this] = copy;
            map[m_Transform] = copy.m_Transform;
            foreach (Component c in components)
            {
                if (c == m_Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in m_Transform.children)
            {
                GameObject childCopy = child.gameObject.CloneHierarchy(map);
                childCopy.m_Transform.AttachTo(copy.m_Transform);
            }
            return copy;
        }
    }
}
