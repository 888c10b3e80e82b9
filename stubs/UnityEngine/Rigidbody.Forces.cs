// Stand-in for UnityEngine.Rigidbody's forces: AddForce/AddTorque change the velocities by ForceMode and the fixed step moves
// and turns the body by them (no gravity, no collision response; the mass stands for the inertia too).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    public partial class Rigidbody
    {
        /// <summary>No caller sets it: every body weighs 1 kg.</summary>
        internal float mass = 1f;

        /// <summary>Radians per second around each world axis.</summary>
        public Vector3 angularVelocity { get; set; }

        public bool freezeRotation { get; set; }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }

        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (EngineHost.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * EngineHost.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        /// <summary>One fixed step of motion.</summary>
        internal void Move(float dt)
        {
            transform.position += velocity * dt;
            if (freezeRotation || angularVelocity == Vector3.zero) return;
            transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
        }
    }
}
