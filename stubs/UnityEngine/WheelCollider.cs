// Stand-in for UnityEngine.WheelCollider and WheelFrictionCurve: a wheel's radius, suspension travel and friction curves, kept
// (no tyre simulation; rays pass through it, its bounds are the wheel's sphere).
namespace UnityEngine
{
    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }

        public float extremumValue { get; set; }

        public float asymptoteSlip { get; set; }

        public float asymptoteValue { get; set; }

        public float stiffness { get; set; }
    }

    public partial class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        public float suspensionDistance { get; set; } = 0.3f;

        public WheelFrictionCurve forwardFriction { get; set; } = Curve(0.4f, 1f, 0.8f, 0.5f);

        public WheelFrictionCurve sidewaysFriction { get; set; } = Curve(0.2f, 1f, 0.5f, 0.75f);

        static WheelFrictionCurve Curve(float extremumSlip, float extremumValue, float asymptoteSlip, float asymptoteValue)
        {
            return new WheelFrictionCurve { extremumSlip = extremumSlip, extremumValue = extremumValue, asymptoteSlip = asymptoteSlip, asymptoteValue = asymptoteValue, stiffness = 1f };
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, Vector3.one * (2f * radius * MaxAbs(MaxAbs(s.x, s.y), s.z)));
            }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }
}
