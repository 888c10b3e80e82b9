// Stand-in for UnityEngine.Physics.Raycast and RaycastHit: the ray is tested against the enabled colliders of active objects
// on the layers of the mask; the nearest hit is returned.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Vector3 normal { get; internal set; }

        public Collider collider { get; internal set; }

        /// <summary>
        /// Unity gives the attached Rigidbody's transform if there is one, and null when no
        /// collider was hit; this stub always reads collider.transform.
        /// </summary>
        public Transform transform { get { return collider.transform; } }
    }

    public static partial class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, ~(1 << 2));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in EngineHost.LiveColliders())
            {
                float distance;
                if (((1 << c.gameObject.layer) & layerMask) == 0 || !c.Raycast(ray, out distance) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                found = true;
                Vector3 point = origin + ray.direction * distance;
                hitInfo = new RaycastHit { point = point, normal = c.NormalAt(point), distance = distance, collider = c };
            }
            return found;
        }
    }
}
