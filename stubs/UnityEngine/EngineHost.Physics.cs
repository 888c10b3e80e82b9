// The engine stand-in's own frame driver, no Unity API (continued): in the fixed step Rigidbodies move by their velocities,
// then OnCollisionEnter/Stay/Exit go to the pairs of solid colliders whose bounds overlap, where one has a Rigidbody.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> colliding = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static void MoveBodies()
        {
            foreach (GameObject go in SceneObjects())
                if (go.live)
                    foreach (Rigidbody body in go.GetComponents<Rigidbody>()) body.Move(fixedDeltaTime);
        }

        static void StepCollisions(List<Collider> colliders)
        {
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.isTrigger || b.isTrigger || a.Body() == b.Body() || !a.bounds.Intersects(b.bounds)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    bool stays = colliding.ContainsKey(key);
                    colliding[key] = new KeyValuePair<Collider, Collider>(a, b);
                    SendCollision(stays ? "OnCollisionStay" : "OnCollisionEnter", a, b);
                }
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in colliding.ToList())
            {
                if (now.Contains(pair.Key)) continue;
                colliding.Remove(pair.Key);
                Collider a = pair.Value.Key, b = pair.Value.Value;
                if (a && b && a.gameObject.live && b.gameObject.live) SendCollision("OnCollisionExit", a, b);
            }
        }

        static void SendCollision(string message, Collider a, Collider b)
        {
            foreach (Collider self in new[] { a, b })
            {
                Collider other = self == a ? b : a;
                Collision collision = new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } };
                foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Invoke(mb, message, collision, true);
            }
        }
    }
}
