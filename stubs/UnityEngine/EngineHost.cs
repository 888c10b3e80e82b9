// The engine stand-in's own frame driver, no Unity API: the host (example/, tests) runs frames with a delta it chooses,
// sets the input and resets the world. One frame: Start, FixedUpdate at a fixed step, Update, coroutines, Invoke timers,
// LateUpdate, OnPostRender, OnGUI, OnDrawGizmos, end-of-frame coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static float fixedAccumulator;

        /// <summary>The step of FixedUpdate in seconds.</summary>
        public static float fixedDeltaTime = 0.02f;

        internal static bool inFixedStep;

        /// <summary>Every Debug message, with its type, as it is logged.</summary>
        public static event Action<LogType, string> Logged;

        internal static void Log(LogType type, string message)
        {
            Action<LogType, string> handler = Logged;
            if (handler != null) handler(type, message);
        }

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            BeginFrameParts(deltaTime);
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= fixedDeltaTime && fixedDeltaTime > 0f)
            {
                fixedAccumulator -= fixedDeltaTime;
                inFixedStep = true;
                try { CallAll("FixedUpdate"); StepPhysics(); }
                finally { inFixedStep = false; }
            }
            CallAll("Update");
            StepAnimators();
            RunCoroutines(false);
            RunInvokes();
            CallAll("LateUpdate");
            RunPostRender();
            RunGui();
            Gizmos.lines.Clear();
            CallAll("OnDrawGizmos");
            RunCoroutines(true);
            RunLevelLoads();
            RunDestroys();
            Input.EndFrame();
        }


        /// <summary>Forgets every object, coroutine, timer and input, and sets the clock to 0.</summary>
        public static void Reset()
        {
            // Objects are only flagged as destroyed. Unlike Unity tearing down a scene, this sends
            // no OnDisable or OnDestroy, and coroutines and timers are simply dropped with their
            // lists.
            foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            started.Clear();
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            ResetFrameParts();
        }

        /// <summary>The Gizmos lines (from, to) drawn in the last frame's OnDrawGizmos.</summary>
        public static IList<KeyValuePair<Vector3, Vector3>> GizmoLines { get { return Gizmos.lines.AsReadOnly(); } }

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get { return Application.quitCalled; } }

        /// <summary>The URLs Application.OpenURL was given.</summary>
        public static IList<string> OpenedUrls { get { return Application.openedUrls.AsReadOnly(); } }

        public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }

        public static void SetDebugBuild(bool value) { Debug.isDebugBuild = value; }

        public static void SetAxis(string axisName, float value) { Input.axes[axisName] = value; }

        /// <summary>Holds a button, key ("key:p") or mouse button ("mouse:0") down, or lets it go.</summary>
        public static void SetButton(string name, bool held) { Input.SetHeld(name, held); }

        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Unregister(GameObject go) { objects.Remove(go); }

        internal static List<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.destroyed && b.enabled && go.live) yield return b;
                }
        }

        static void RunStarts()
        {
            while (true)
            {
                List<Behaviour> pending = LiveBehaviours().Where(b => !started.Contains(b)).ToList();
                if (pending.Count == 0) return;
                foreach (Behaviour b in pending)
                {
                    if (b.destroyed || !b.enabled || !b.gameObject.live || !started.Add(b)) continue;
                    SendEngineMessage(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in LiveBehaviours().ToList())
                if (started.Contains(b) && !b.destroyed && b.enabled && b.gameObject.live) SendEngineMessage(b, message);
        }

        /// <summary>Finds a method by name in the project's part of the type's hierarchy, private ones too.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int maxParameters)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + maxParameters;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(EngineHost).Assembly && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxParameters)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a named method on a behaviour with the argument if it takes one; false when it has none.</summary>
        internal static bool Invoke(Behaviour target, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArg ? 1 : 0);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
            try
            {
                object result = m.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendEngineMessage(Behaviour target, string message) { Invoke(target, message, null, false); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.gameObject == null || !owner.gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.waitFor = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            WaitForSeconds w = c.waitFor as WaitForSeconds;
            if (w != null) c.wakeTime = Time.time + w.seconds;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.live) { c.done = true; continue; }
                if (endOfFrame != (c.waitFor is WaitForEndOfFrame)) continue;
                if (!endOfFrame && c.yieldFrame == Time.frameCount) continue;
                if (c.waitFor is WaitForSeconds && Time.time < c.wakeTime) continue;
                YieldInstruction y = c.waitFor as YieldInstruction;
                if (y != null && y.keepWaiting) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && c.methodName == methodName) c.done = true;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeatRate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && e.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToList())
            {
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.time < e.due || !invokes.Contains(e)) continue;
                if (e.repeatRate > 0f) e.due += e.repeatRate;
                else invokes.Remove(e);
                if (!Invoke(e.owner, e.method, null, false))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in pendingDestroys.ToList())
            {
                if (entry.Value > Time.time) continue;
                pendingDestroys.Remove(entry);
                if (entry.Key) DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.AttachTo(null);
                objects.Remove(go);
            }
            else if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    SendEngineMessage(b, "OnDisable");
                }
                if (b.awoken) SendEngineMessage(b, "OnDestroy");
                StopCoroutines(b);
                invokes.RemoveAll(e => ReferenceEquals(e.owner, b));
                started.Remove(b);
            }
            c.destroyed = true;
        }
    }
}
