// Stand-in for UnityEngine.Physics: the gravity vector.
namespace UnityEngine
{
    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
