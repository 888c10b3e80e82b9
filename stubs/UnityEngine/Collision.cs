// Stand-in for UnityEngine.Collision and ContactPoint: what OnCollisionEnter/Stay/Exit get (one contact at the middle of the overlap).
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }

        public Collider thisCollider { get; internal set; }

        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }
}
