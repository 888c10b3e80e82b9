// Stand-in for UnityEngine.Rigidbody: its position is its transform's position; it keeps its velocity.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }
}
