// The engine stand-in's own frame driver, no Unity API (continued): in the fixed step Rigidbodies move by their velocities,
// then OnCollisionEnter/Stay/Exit go to the pairs of solid colliders whose bounds overlap, where one has a Rigidbody.
using System.Collections.Generic;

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
