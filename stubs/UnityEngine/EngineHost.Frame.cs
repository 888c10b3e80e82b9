// The engine stand-in's own frame driver, no Unity API (continued): audio advanced by real time, trigger messages of the
// fixed step, OnGUI, level loads at the end of the frame, and what a host reads of the frame (Debug lines, GUI labels, emitted particles).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        /// <summary>Raised with the level's name once Application.LoadLevel* took effect: the host builds that scene's root objects.</summary>
        public static event Action<string> LevelLoaded;

        /// <summary>The Debug.DrawLine lines (from, to) of the last frame.</summary>
        public static IList<KeyValuePair<Vector3, Vector3>> DebugLines { get { return Debug.lines.AsReadOnly(); } }

        /// <summary>The texts of the labels and text areas drawn in the last frame's OnGUI.</summary>
        public static IList<string> GuiLabels { get { return GUILayout.labels.AsReadOnly(); } }

        /// <summary>How many particles the system was asked to emit so far.</summary>
        public static int EmittedParticles(ParticleSystem system) { return system.emitted; }

        static void BeginFrameParts(float unscaledDelta)
        {
            Debug.lines.Clear();
            foreach (GameObject go in SceneObjects())
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                    if (go.live && source.enabled) source.Advance(unscaledDelta);
        }

        static void RunGui()
        {
            GUILayout.labels.Clear();
            RunGuiPasses();
        }

        internal static IEnumerable<Collider> LiveColliders()
        {
            return SceneObjects().Where(go => go.live).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled);
        }

        /// <summary>After the scripts' FixedUpdate: OnTriggerEnter/Stay/Exit for the pairs whose bounds overlap, where one
        /// collider is a trigger and one of them has a Rigidbody; each side gets the other collider.</summary>
        static void StepPhysics()
        {
            MoveBodies();
            List<Collider> colliders = LiveColliders().ToList();
            StepContacts(colliders, touching, (a, b) => a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (a.Body() != null || b.Body() != null), "OnTrigger", SendTrigger);
            StepContacts(colliders, colliding, (a, b) => !a.isTrigger && !b.isTrigger && a.Body() != b.Body(), "OnCollision", SendCollision);
        }

        /// <summary>One kind of contact: the pairs that count and whose bounds overlap get message + Enter, then Stay; a pair
        /// that no longer overlaps gets message + Exit.</summary>
        static void StepContacts(List<Collider> colliders, Dictionary<long, KeyValuePair<Collider, Collider>> state, Func<Collider, Collider, bool> counts,
            string message, Action<string, Collider, Collider> send)
        {
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!counts(a, b) || !a.bounds.Intersects(b.bounds)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    bool stays = state.ContainsKey(key);
                    state[key] = new KeyValuePair<Collider, Collider>(a, b);
                    send(message + (stays ? "Stay" : "Enter"), a, b);
                }
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in state.ToList())
            {
                if (now.Contains(pair.Key)) continue;
                state.Remove(pair.Key);
                Collider a = pair.Value.Key, b = pair.Value.Value;
                if (a && b && a.gameObject.live && b.gameObject.live) send(message + "Exit", a, b);
            }
        }

        static long PairKey(Collider a, Collider b)
        {
            int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>The message goes to every script of both objects, disabled ones too, as in Unity.</summary>
        static void SendTrigger(string message, Collider a, Collider b)
        {
            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Invoke(mb, message, b, true);
            foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Invoke(mb, message, a, true);
        }

        /// <summary>The level loads asked for in this frame, in order: a non-additive one destroys every root object not kept
        /// by DontDestroyOnLoad, sets the level's name and clock; then LevelLoaded lets the host build the scene.</summary>
        static void RunLevelLoads()
        {
            foreach (AsyncOperation load in Application.TakePendingLoads())
            {
                if (!load.additive)
                {
                    foreach (GameObject go in SceneObjects())
                        if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed) DestroyNow(go);
                    Application.loadedLevelName = load.levelName;
                    Time.LevelLoaded();
                }
                Action<string> handler = LevelLoaded;
                if (handler != null) handler(load.levelName);
                load.isDone = true;
            }
        }

        static void ResetFrameParts()
        {
            touching.Clear();
            colliding.Clear();
            GL.Clear();
            ResetGui();
            Debug.lines.Clear();
            Gizmos.lines.Clear();
            GUILayout.labels.Clear();
            Application.ResetLevels();
            Resources.ResetPrefabs();
            Animator.events.Clear();
        }
    }
}
