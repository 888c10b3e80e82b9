// Stand-in for UnityEngine.Collision and ContactPoint: what OnCollisionEnter/Stay/Exit get (one contact, naming the other collider).
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; internal set; }
    }
}
