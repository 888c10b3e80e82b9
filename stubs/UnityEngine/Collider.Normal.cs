// Stand-in for the surface normal of UnityEngine's colliders at a ray's hit point (RaycastHit.normal).
using System;

namespace UnityEngine
{
    public abstract partial class Collider
    {
        /// <summary>The outward normal of the shape at a point on its surface.</summary>
        internal virtual Vector3 NormalAt(Vector3 point) { return (point - bounds.center).normalized; }
    }

    public partial class BoxCollider
    {
        /// <summary>The face whose plane the point is nearest to, in the box's own axes.</summary>
        internal override Vector3 NormalAt(Vector3 point)
        {
            Vector3 local = transform.localToWorldMatrix.inverse.MultiplyPoint3x4(point) - center;
            Vector3 half = size * 0.5f;
            float dx = Math.Abs(Math.Abs(local.x) - Math.Abs(half.x)), dy = Math.Abs(Math.Abs(local.y) - Math.Abs(half.y)), dz = Math.Abs(Math.Abs(local.z) - Math.Abs(half.z));
            Vector3 axis = dx <= dy && dx <= dz ? new Vector3(Math.Sign(local.x), 0, 0) : dy <= dz ? new Vector3(0, Math.Sign(local.y), 0) : new Vector3(0, 0, Math.Sign(local.z));
            return transform.TransformDirection(axis).normalized;
        }
    }

    public partial class CapsuleCollider
    {
        internal override Vector3 NormalAt(Vector3 point)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            Vector3 ab = b - a;
            float abab = Vector3.Dot(ab, ab);
            float along = abab > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / abab) : 0f;
            return (point - (a + ab * along)).normalized;
        }
    }
}
