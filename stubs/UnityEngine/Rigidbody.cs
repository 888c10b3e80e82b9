// Stand-in for UnityEngine.Rigidbody: its position and rotation are its transform's; it keeps its velocity (forces in Rigidbody.Forces.cs).
namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }
}
