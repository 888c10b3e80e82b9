// Stand-in for UnityEngine.Collider, BoxCollider and CapsuleCollider: shapes on the transform with world
// bounds and ray tests, used by Physics.Raycast and the trigger messages of the fixed step (no simulation).
using System;

namespace UnityEngine
{
    public abstract partial class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>The world-space box around the shape.</summary>
        public abstract Bounds bounds { get; }

        /// <summary>The distance along the ray (direction normalized) to where it enters the shape; false when it misses
        /// or starts inside.</summary>
        internal abstract bool Raycast(Ray ray, out float distance);

        /// <summary>The Rigidbody on this object or its nearest parent with one.</summary>
        internal Rigidbody Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
            }
            return null;
        }

        internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

        internal static bool RaySphere(Ray ray, Vector3 center, float radius, out float distance)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            float disc = b * b - c;
            distance = -b - Mathf.Sqrt(Math.Max(disc, 0f));
            return c > 0f && disc >= 0f && distance >= 0f;
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            // In local space the box is axis-aligned; the local direction keeps world distances as the ray's parameter.
            Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - center;
            Vector3 d = toLocal.MultiplyVector(ray.direction);
            Vector3 half = size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ha = Math.Abs(axis == 0 ? half.x : axis == 1 ? half.y : half.z);
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < -ha || oa > ha) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0f;
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>The axis of the height: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;

        /// <summary>The world radius and the two centres of the end spheres.</summary>
        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float axisScale = Math.Abs(direction == 0 ? s.x : direction == 2 ? s.z : s.y);
            r = radius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float half = Math.Max(height * axisScale * 0.5f - r, 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 worldAxis = transform.rotation * axis;
            a = c + worldAxis * half;
            b = c - worldAxis * half;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 a, b;
                float r;
                Segment(out a, out b, out r);
                Bounds box = new Bounds(a, Vector3.one * (2f * r));
                box.Encapsulate(b - Vector3.one * r);
                box.Encapsulate(b + Vector3.one * r);
                return box;
            }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            Vector3 ab = b - a;
            float abab = Vector3.Dot(ab, ab);
            float along = abab > 0f ? Mathf.Clamp01(Vector3.Dot(ray.origin - a, ab) / abab) : 0f;
            distance = float.PositiveInfinity;
            if (Vector3.Distance(ray.origin, a + ab * along) < r) return false;
            // The capsule is its cylinder and its two end spheres: the ray enters it where it first enters one of them.
            Vector3 ao = ray.origin - a;
            float abd = Vector3.Dot(ab, ray.direction), abao = Vector3.Dot(ab, ao);
            float qa = abab - abd * abd;
            if (qa > 1e-8f)
            {
                float qb = abab * Vector3.Dot(ray.direction, ao) - abao * abd;
                float qc = abab * Vector3.Dot(ao, ao) - abao * abao - r * r * abab;
                float h = qb * qb - qa * qc;
                if (h >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(h)) / qa;
                    float y = abao + t * abd;
                    if (t >= 0f && y > 0f && y < abab) distance = t;
                }
            }
            float cap;
            if (RaySphere(ray, a, r, out cap) && cap < distance) distance = cap;
            if (RaySphere(ray, b, r, out cap) && cap < distance) distance = cap;
            return !float.IsPositiveInfinity(distance);
        }
    }
}
