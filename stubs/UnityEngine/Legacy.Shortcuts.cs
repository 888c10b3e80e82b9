// Stand-in for more Unity 4 shortcut properties: camera, light and collider of a Component, rigidbody of a GameObject (GetComponent of that type).
namespace UnityEngine
{
    public partial class Component
    {
        public Camera camera { get { return GetComponent<Camera>(); } }

        public Light light { get { return GetComponent<Light>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }
    }

    public sealed partial class GameObject
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }
}
